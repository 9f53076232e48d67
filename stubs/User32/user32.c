/* Stand-in for the four Windows user32.dll functions MagHyst.exe calls (RegisterHotKey,
 * UnregisterHotKey, ShowWindowAsync, SetForegroundWindow), for Mono on Linux where user32.dll does
 * not exist. Mapped by the dllmap lines in MagHyst.exe.config; built by part 001's build (gcc).
 * Hot keys: a table of (window, id, modifiers, key) as Windows keeps it - a combination already
 * held, or an id already used by that window, is refused; unregistering an unknown id fails.
 * No key press is delivered (there is no system-wide keyboard hook here).
 * Window calls: there is no Win32 window behind a handle on this system, so nothing can be shown
 * or brought to the front; both report failure (0), as Windows does for a handle it cannot use. */
#include <stdint.h>
#include <stddef.h>

#define MAX_HOTKEYS 64

typedef struct { void *hwnd; int id, mods, vk, used; } hotkey_t;
static hotkey_t hotkeys[MAX_HOTKEYS];

int RegisterHotKey(void *hwnd, int id, int mods, int vk)
{
    int i, free_slot = -1;
    for (i = 0; i < MAX_HOTKEYS; i++) {
        if (!hotkeys[i].used) { if (free_slot < 0) free_slot = i; continue; }
        if (hotkeys[i].mods == mods && hotkeys[i].vk == vk) return 0;
        if (hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) return 0;
    }
    if (free_slot < 0) return 0;
    hotkeys[free_slot] = (hotkey_t){ hwnd, id, mods, vk, 1 };
    return 1;
}

int UnregisterHotKey(void *hwnd, int id)
{
    int i;
    for (i = 0; i < MAX_HOTKEYS; i++)
        if (hotkeys[i].used && hotkeys[i].hwnd == hwnd && hotkeys[i].id == id) {
            hotkeys[i].used = 0;
            return 1;
        }
    return 0;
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
