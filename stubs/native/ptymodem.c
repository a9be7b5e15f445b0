/* Stand-in for the modem-control lines (DTR, RTS, CTS, ...) of a serial port that is really a
 * pseudo-terminal: Linux ptys have none and answer TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC with
 * ENOTTY, which Mono's SerialPort.Open takes as a failure. Preloaded (LD_PRELOAD), this makes
 * those calls on a pty succeed with no lines set, so the program's serial port can be pointed
 * at a pty on which a device stand-in answers. Every other ioctl goes through unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int r;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    r = real_ioctl(fd, request, arg);
    if (r == -1 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return r;
}
