/*
 * Stand-in for a real serial line under the bench's analyser ports: lets Mono's SerialPort open
 * a pseudo-terminal.
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
 * Use:   LD_PRELOAD=<path>/ptyshim.so mono PG_SERVER2.exe
 *
 * What Mono's native helper (libMonoPosixHelper) does on SerialPort.Open, and a pty refuses:
 * - set_attributes: tcsetattr with the line settings. A pty keeps CS8 and no parity, and glibc
 *   reports EINVAL when none of the requested changes took effect (7E2 on a reopened pty).
 * - set_signal (DTR/RTS): ioctl(TIOCMGET), then ioctl(TIOCMSET). A pty has no modem lines (ENOTTY).
 * For a pty slave these succeed here; TIOCMGET reports DSR, CTS and CD set.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>

/* Linux pty slaves (/dev/pts/N) have major numbers 136-143. */
static int is_pty(int fd)
{
    struct stat st;
    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
        return 0;
    return major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == -1 && (request == TIOCMGET || request == TIOCMSET) && is_pty(fd))
    {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
        ret = 0;
    }
    return ret;
}

int tcsetattr(int fd, int optional_actions, const struct termios *termios_p)
{
    static int (*real_tcsetattr)(int, int, const struct termios *);
    int ret;

    if (!real_tcsetattr)
        real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    ret = real_tcsetattr(fd, optional_actions, termios_p);
    if (ret == -1 && errno == EINVAL && is_pty(fd))
        ret = 0;
    return ret;
}
