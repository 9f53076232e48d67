/*
 * Part of the MagHyst device stand-in. Mono's SerialPort.Open sets the modem lines (DTR/RTS)
 * with TIOCMGET/TIOCMSET; a Linux pseudo-terminal has no modem lines and answers ENOTTY, so
 * the port cannot be opened. Preloaded into the client (LD_PRELOAD=.../ptyshim.so), this makes
 * exactly those calls succeed on such a device and keeps the line state in memory. A baud rate
 * without a termios constant (128000, 937500) Mono sets as a custom divisor through
 * TIOCGSERIAL/TIOCSSERIAL, which a pseudo-terminal refuses as well: those are kept in memory too.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>

static int lines = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
static struct serial_struct serial = { .baud_base = 24000000 };

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result != -1 || errno != ENOTTY)
        return result;
    switch (request) {
    case TIOCMGET: *(int *)arg = lines; return 0;
    case TIOCMSET: lines = *(int *)arg; return 0;
    case TIOCMBIS: lines |= *(int *)arg; return 0;
    case TIOCMBIC: lines &= ~*(int *)arg; return 0;
    case TIOCGSERIAL: memcpy(arg, &serial, sizeof serial); return 0;
    case TIOCSSERIAL: memcpy(&serial, arg, sizeof serial); return 0;
    }
    return result;
}
