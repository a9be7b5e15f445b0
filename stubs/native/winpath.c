/* Stand-in for the Windows CE file system's path rule that '\' separates folders. The program
 * builds its paths with backslashes (FlashDisk\VALDENOR\..., \SD Card\...); Linux takes '\' as
 * a plain character. Preloaded (LD_PRELOAD) under Mono, this turns every '\' of a path given
 * to the C library's file calls into '/', so all of System.IO (and SQLite) sees one file tree:
 * relative paths under the working folder, "\SD Card" and "\USB HD" at the root. */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/statfs.h>
#include <sys/statvfs.h>
#include <sys/time.h>
#include <sys/types.h>
#include <unistd.h>
#include <utime.h>

#define REAL(name) static __typeof__(name) *real; if (!real) real = (__typeof__(name) *)dlsym(RTLD_NEXT, #name)
#define MAP(path, buf) const char *path##_m = map(path, buf)

static const char *map(const char *path, char *buf)
{
    size_t i, n;
    if (!path || !strchr(path, '\\'))
        return path;
    n = strlen(path);
    if (n >= PATH_MAX)
        return path;
    for (i = 0; i <= n; i++)
        buf[i] = path[i] == '\\' ? '/' : path[i];
    return buf;
}

int open(const char *path, int flags, ...)
{
    char b[PATH_MAX]; mode_t mode = 0; va_list ap;
    REAL(open);
    va_start(ap, flags); mode = va_arg(ap, mode_t); va_end(ap);
    MAP(path, b);
    return real(path_m, flags, mode);
}

int open64(const char *path, int flags, ...)
{
    char b[PATH_MAX]; mode_t mode = 0; va_list ap;
    REAL(open64);
    va_start(ap, flags); mode = va_arg(ap, mode_t); va_end(ap);
    MAP(path, b);
    return real(path_m, flags, mode);
}

int openat(int dir, const char *path, int flags, ...)
{
    char b[PATH_MAX]; mode_t mode = 0; va_list ap;
    REAL(openat);
    va_start(ap, flags); mode = va_arg(ap, mode_t); va_end(ap);
    MAP(path, b);
    return real(dir, path_m, flags, mode);
}

FILE *fopen(const char *path, const char *how) { char b[PATH_MAX]; REAL(fopen); MAP(path, b); return real(path_m, how); }
int stat(const char *path, struct stat *st) { char b[PATH_MAX]; REAL(stat); MAP(path, b); return real(path_m, st); }
int lstat(const char *path, struct stat *st) { char b[PATH_MAX]; REAL(lstat); MAP(path, b); return real(path_m, st); }
int stat64(const char *path, struct stat64 *st) { char b[PATH_MAX]; REAL(stat64); MAP(path, b); return real(path_m, st); }
int lstat64(const char *path, struct stat64 *st) { char b[PATH_MAX]; REAL(lstat64); MAP(path, b); return real(path_m, st); }
int fstatat(int dir, const char *path, struct stat *st, int fl) { char b[PATH_MAX]; REAL(fstatat); MAP(path, b); return real(dir, path_m, st, fl); }
int access(const char *path, int how) { char b[PATH_MAX]; REAL(access); MAP(path, b); return real(path_m, how); }
int chdir(const char *path) { char b[PATH_MAX]; REAL(chdir); MAP(path, b); return real(path_m); }
int chmod(const char *path, mode_t mode) { char b[PATH_MAX]; REAL(chmod); MAP(path, b); return real(path_m, mode); }
/* System.IO's Directory.CreateDirectory makes the missing parents of a path split at '/', and
 * takes "a\b" for one folder: the parents that the backslashes name are made here. */
int mkdir(const char *path, mode_t mode)
{
    char b[PATH_MAX], *p;
    REAL(mkdir);
    MAP(path, b);
    if (path_m == b)
        for (p = strchr(b + 1, '/'); p; p = strchr(p + 1, '/')) {
            *p = 0;
            real(b, mode);
            *p = '/';
        }
    return real(path_m, mode);
}
int rmdir(const char *path) { char b[PATH_MAX]; REAL(rmdir); MAP(path, b); return real(path_m); }
int unlink(const char *path) { char b[PATH_MAX]; REAL(unlink); MAP(path, b); return real(path_m); }
DIR *opendir(const char *path) { char b[PATH_MAX]; REAL(opendir); MAP(path, b); return real(path_m); }
ssize_t readlink(const char *path, char *out, size_t n) { char b[PATH_MAX]; REAL(readlink); MAP(path, b); return real(path_m, out, n); }
char *realpath(const char *path, char *out) { char b[PATH_MAX]; REAL(realpath); MAP(path, b); return real(path_m, out); }
int statfs(const char *path, struct statfs *st) { char b[PATH_MAX]; REAL(statfs); MAP(path, b); return real(path_m, st); }
int statvfs(const char *path, struct statvfs *st) { char b[PATH_MAX]; REAL(statvfs); MAP(path, b); return real(path_m, st); }
int utime(const char *path, const struct utimbuf *t) { char b[PATH_MAX]; REAL(utime); MAP(path, b); return real(path_m, t); }
int utimes(const char *path, const struct timeval t[2]) { char b[PATH_MAX]; REAL(utimes); MAP(path, b); return real(path_m, t); }
int rename(const char *from, const char *to) { char b1[PATH_MAX], b2[PATH_MAX]; REAL(rename); MAP(from, b1); MAP(to, b2); return real(from_m, to_m); }
int link(const char *from, const char *to) { char b1[PATH_MAX], b2[PATH_MAX]; REAL(link); MAP(from, b1); MAP(to, b2); return real(from_m, to_m); }
int symlink(const char *from, const char *to) { char b1[PATH_MAX], b2[PATH_MAX]; REAL(symlink); MAP(from, b1); MAP(to, b2); return real(from_m, to_m); }
/* A program started by a CE path ("\FlashDisk\...\App.exe", as SCPI PROG:RUN gives it) gets it with '/',
 * like its arguments that are such paths (from the root, or naming a file that is there, as Mono hands
 * on "<folder>\App.exe"), so Mono finds the program's folder from it. */
int execve(const char *path, char *const argv[], char *const envp[])
{
    char b[PATH_MAX], buf[8][PATH_MAX], *args[256]; int i;
    REAL(execve);
    MAP(path, b);
    for (i = 0; argv[i] && i < 255; i++)
        args[i] = i < 8 && (argv[i][0] == '\\' || access(map(argv[i], buf[i]), F_OK) == 0) ? (char *)map(argv[i], buf[i]) : argv[i];
    args[i] = NULL;
    return real(path_m, argv[i] ? argv : args, envp);
}
