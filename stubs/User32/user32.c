/* Stand-in for the four Windows user32.dll functions MagHyst.exe calls (RegisterHotKey,
 * UnregisterHotKey, ShowWindowAsync, SetForegroundWindow), for Mono on Linux where user32.dll does
 * not exist. Mapped by the dllmap lines in MagHyst.exe.config; built by part 001's build (gcc, X11).
 * Hot keys: a table of (window, id, modifiers, key) as Windows keeps it - a combination already
 * held, or an id already used by that window, is refused; unregistering an unknown id fails.
 * A registered key is grabbed system-wide on the X display (XGrabKey on the root window, on a
 * connection of its own); a thread waits for its presses and posts WM_HOTKEY (wParam = id,
 * lParam = modifiers | key << 16) to the window, as the ClientMessage that Mono's X11 driver takes
 * for a posted message. Keys: letters, digits and F1-F24.
 * Window calls: there is no Win32 window behind a handle on this system, so nothing can be shown
 * or brought to the front; both report failure (0), as Windows does for a handle it cannot use. */
#include <stdint.h>
#include <stddef.h>
#include <pthread.h>
#include <poll.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>

#define MAX_HOTKEYS 64
#define WM_HOTKEY 0x0312

typedef struct { void *hwnd; int id, mods, vk, used; KeyCode code; unsigned int xmods; } hotkey_t;
static hotkey_t hotkeys[MAX_HOTKEYS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *display;
static Atom post_atom;

/* NumLock (Mod2) and CapsLock must not hide a hot key: each is grabbed with them too. */
static const unsigned int lock_masks[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };

static void grab(hotkey_t *k, int on)
{
    Window root = DefaultRootWindow(display);
    int i;
    for (i = 0; i < 4; i++)
        if (on) XGrabKey(display, k->code, k->xmods | lock_masks[i], root, True, GrabModeAsync, GrabModeAsync);
        else XUngrabKey(display, k->code, k->xmods | lock_masks[i], root);
    XFlush(display);
}

static void *listen_keys(void *unused)
{
    struct pollfd fd = { ConnectionNumber(display), POLLIN, 0 };
    (void)unused;
    for (;;) {
        XEvent e;
        int i;
        poll(&fd, 1, 100);
        pthread_mutex_lock(&lock);
        while (XPending(display)) {
            XNextEvent(display, &e);
            if (e.type != KeyPress) continue;
            for (i = 0; i < MAX_HOTKEYS; i++) {
                hotkey_t *k = &hotkeys[i];
                if (!k->used || k->code != e.xkey.keycode || (e.xkey.state & ~(LockMask | Mod2Mask)) != k->xmods) continue;
                XEvent m = { 0 };
                m.xclient.type = ClientMessage;
                m.xclient.window = (Window)k->hwnd;
                m.xclient.message_type = post_atom;
                m.xclient.format = 32;
                m.xclient.data.l[0] = (long)k->hwnd;
                m.xclient.data.l[1] = WM_HOTKEY;
                m.xclient.data.l[2] = k->id;
                m.xclient.data.l[3] = (k->mods & 0xffff) | (k->vk << 16);
                XSendEvent(display, (Window)k->hwnd, False, NoEventMask, &m);
                XFlush(display);
            }
        }
        pthread_mutex_unlock(&lock);
    }
    return NULL;
}

/* Opens the display connection and starts the listening thread on first use; 0 without a display. */
static int connect_display(void)
{
    pthread_t thread;
    if (display) return 1;
    if (!(display = XOpenDisplay(NULL))) return 0;
    post_atom = XInternAtom(display, "_SWF_PostMessageAtom", False);
    pthread_create(&thread, NULL, listen_keys, NULL);
    return 1;
}

static KeySym keysym_of(int vk)
{
    if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
    if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
    if (vk >= 0x70 && vk <= 0x87) return XK_F1 + (vk - 0x70);
    return NoSymbol;
}

int RegisterHotKey(void *hwnd, int id, int mods, int vk)
{
    int i, free_slot = -1, result = 0;
    KeySym sym = keysym_of(vk);
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_HOTKEYS; i++) {
        if (!hotkeys[i].used) { if (free_slot < 0) free_slot = i; continue; }
        if (hotkeys[i].mods == mods && hotkeys[i].vk == vk) goto done;
        if (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) goto done;
    }
    if (free_slot < 0) goto done;
    hotkeys[free_slot] = (hotkey_t){ hwnd, id, mods, vk, 1, 0, 0 };
    if (sym != NoSymbol && connect_display()) {
        hotkey_t *k = &hotkeys[free_slot];
        k->code = XKeysymToKeycode(display, sym);
        k->xmods = (mods & 1 ? Mod1Mask : 0) | (mods & 2 ? ControlMask : 0) | (mods & 4 ? ShiftMask : 0) | (mods & 8 ? Mod4Mask : 0);
        if (k->code) grab(k, 1);
    }
    result = 1;
done:
    pthread_mutex_unlock(&lock);
    return result;
}

int UnregisterHotKey(void *hwnd, int id)
{
    int i, result = 0;
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_HOTKEYS; i++)
        if (hotkeys[i].used && hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
            hotkeys[i].used = 0;
            if (hotkeys[i].code) grab(&hotkeys[i], 0);
            result = 1;
            break;
        }
    pthread_mutex_unlock(&lock);
    return result;
}

int32_t ShowWindowAsync(void *hwnd, int32_t cmd)
{
    (void)hwnd; (void)cmd;
    return 0;
}

void *SetForegroundWindow(void *hwnd)
{
    (void)hwnd;
    return NULL;
}
