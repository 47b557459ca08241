/* Stand-in for the radios (devices), written for this project: helper for the pseudo serial port.
 * mono 6.8's SerialPort.Open sets the RTS/DTR lines with TIOCMGET/TIOCMSET, which a pty refuses with
 * ENOTTY on Linux >= 5.13 (mono only excuses EINVAL), so the program cannot open the pty that
 * RadioStandIn --pty makes. Run the program with LD_PRELOAD=<this .so>: on a pty those four ioctls then
 * succeed (the modem lines read as all set); every other ioctl and device is left alone. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, request, arg);
    if (r == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        errno = 0;
        return 0;
    }
    return r;
}
