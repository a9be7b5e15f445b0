/* Stand-in for the device's clock as its programs read it. On the device, setting the date and time
 * (coredll's SetSystemTime / SetLocalTime) sets the system clock that every program then reads.
 * Here the device's clock is the computer's clock plus an offset in microseconds, kept in the file
 * that the environment variable VALDENOR_CLOCK names (start.sh: DeviceClock in the working folder;
 * coredll.c writes it). Preloaded (LD_PRELOAD), this adds the offset to the C library's real-time
 * clock reads that programs take the date from: gettimeofday (Mono's DateTime.UtcNow and
 * DateTime.Now, SQLite's 'now') and time. The computer's own clock is never changed; without the
 * file the offset is zero. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <sys/time.h>
#include <time.h>
#include <unistd.h>

static long long offset_us;
static struct timespec read_mtime;
static ino_t read_ino;

/* The offset in the file, read again when the file changed (coredll replaces it whole). */
static long long offset(void)
{
    const char *path = getenv("VALDENOR_CLOCK");
    struct stat st;
    if (!path || stat(path, &st) != 0) return offset_us = 0;
    if (st.st_ino == read_ino && st.st_mtim.tv_sec == read_mtime.tv_sec && st.st_mtim.tv_nsec == read_mtime.tv_nsec)
        return offset_us;
    char text[32] = { 0 };
    int fd = open(path, O_RDONLY);
    if (fd < 0) return offset_us;
    ssize_t n = read(fd, text, sizeof(text) - 1);
    close(fd);
    offset_us = n > 0 ? strtoll(text, NULL, 10) : 0;
    read_ino = st.st_ino;
    read_mtime = st.st_mtim;
    return offset_us;
}

int gettimeofday(struct timeval *restrict tv, void *restrict tz)
{
    static int (*real)(struct timeval *restrict, void *restrict);
    if (!real) real = (int (*)(struct timeval *restrict, void *restrict))dlsym(RTLD_NEXT, "gettimeofday");
    int rc = real(tv, tz);
    if (rc == 0) {
        long long us = tv->tv_sec * 1000000LL + tv->tv_usec + offset();
        tv->tv_sec = us / 1000000LL;
        tv->tv_usec = us % 1000000LL;
    }
    return rc;
}

time_t time(time_t *t)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    if (t) *t = tv.tv_sec;
    return tv.tv_sec;
}
