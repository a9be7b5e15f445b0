/*
 * Stand-in for coredll.dll, the Windows CE system library of the device, built as libcoredll.so.
 * Only the entry points the program calls, answering as an idle device with no windows of its own:
 * events (named ones shared by all processes), shared memory, time and memory queries work for real;
 * text and copies between device contexts are drawn on Mono's Graphics (see "drawing" below);
 * window procedures and touch gestures are kept and sent (see their block below); SetForegroundWindow asks
 * the X display's window manager (at the end); other window, drawing,
 * store, power and driver calls report "nothing there".
 * COM ports open the file an environment variable names (see CreateFile below).
 * Strings arrive as UTF-16 (CharSet.Unicode). Handles are pointers to the objects below.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <errno.h>
#include <fcntl.h>
#include <unistd.h>
#include <pthread.h>
#include <time.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <sys/time.h>
#include <sys/sysinfo.h>
#include <sys/ioctl.h>
#include <poll.h>
#include <termios.h>
#include <signal.h>
#include <sched.h>
#include <sys/file.h>
#include <sys/syscall.h>
#include <linux/futex.h>

typedef int32_t BOOL;
typedef uint16_t WCHAR;

#define WAIT_OBJECT_0 0u
#define WAIT_TIMEOUT 258u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu
#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_SUPPORTED 50
#define ERROR_ALREADY_EXISTS 183
#define ERROR_PRIVILEGE_NOT_HELD 1314

enum kind { K_EVENT = 0x45564E54, K_MAPPING, K_QUEUE, K_OTHER };

struct obj {
    int kind;
    int refs;
    char name[128];
    /* event */
    int manual, signalled;
    int *state;             /* signalled, or the named event's in the shared table */
    int slot;               /* the named event's place in that table, else -1 */
    /* mapping */
    int fd;
    size_t size;
    /* queue */
    int closed;
    struct obj *next;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;
static struct obj *named = NULL;
static __thread uint32_t last_error = 0;

static void to_ascii(const WCHAR *w, char *out, size_t n)
{
    size_t i = 0;
    if (w)
        for (; w[i] && i + 1 < n; i++)
            out[i] = (w[i] < 128 && w[i] != '/' && w[i] != '\\') ? (char)w[i] : '_';
    out[i] = 0;
}

static void to_path(const WCHAR *w, char *out, size_t n)
{
    size_t i = 0;
    if (w)
        for (; w[i] && i + 1 < n; i++)
            out[i] = w[i] == '\\' ? '/' : (w[i] < 128 ? (char)w[i] : '_');
    out[i] = 0;
}

static struct obj *new_obj(int kind, const char *name)
{
    struct obj *o = calloc(1, sizeof *o);
    o->kind = kind;
    o->refs = 1;
    o->fd = -1;
    if (name && *name) {
        snprintf(o->name, sizeof o->name, "%s", name);
        o->next = named;
        named = o;
    }
    return o;
}

static struct obj *find_named(int kind, const char *name)
{
    for (struct obj *o = named; o; o = o->next)
        if (o->kind == kind && strcmp(o->name, name) == 0) return o;
    return NULL;
}

static struct obj *as(void *h, int kind)
{
    struct obj *o = h;
    if (!o || h == INVALID_HANDLE_VALUE || o->kind != kind) return NULL;
    return o;
}

uint32_t GetLastError(void) { return last_error; }

/* ---- events ----
   As on CE, a named event is one object for every process: its state lives in a table in
   /dev/shm/coredll.events that each process maps, and it lives while a running process holds a
   handle to it (holders that have died are dropped). Unnamed events are the process's own. Every
   change bumps one shared futex word, on which all waits sleep, so setting an event wakes the
   waiters in any process. */

#define EV_SLOTS 64
#define EV_HOLDERS 16

struct ev_slot { char name[128]; int manual, signalled; int32_t holders[EV_HOLDERS]; };
struct ev_table { int gen; struct ev_slot slots[EV_SLOTS]; uint32_t last_input; };

static struct ev_table *evt = NULL;
static int ev_fd = -1;

/* with lock held */
static struct ev_table *ev_table(void)
{
    static struct ev_table own;
    if (evt) return evt;
    struct stat st;
    void *p = MAP_FAILED;
    ev_fd = open("/dev/shm/coredll.events", O_RDWR | O_CREAT, 0666);
    if (ev_fd >= 0 && fstat(ev_fd, &st) == 0 && ((size_t)st.st_size >= sizeof own || ftruncate(ev_fd, sizeof own) == 0))
        p = mmap(NULL, sizeof own, PROT_READ | PROT_WRITE, MAP_SHARED, ev_fd, 0);
    if (p == MAP_FAILED) {
        if (ev_fd >= 0) close(ev_fd);
        ev_fd = -1;
        p = &own; /* no shared table: named events stay in this process */
    }
    evt = p;
    return evt;
}

static int alive(int32_t pid) { return kill(pid, 0) == 0 || errno == EPERM; }

/* With lock held: the slot of the named event, made if no running process holds it; this process
   becomes a holder. -1 when the table is full. */
static int ev_hold(const char *name, int manual, int initial, int *existed)
{
    struct ev_table *t = ev_table();
    int found = -1, free_slot = -1;
    if (ev_fd >= 0) flock(ev_fd, LOCK_EX);
    for (int i = 0; i < EV_SLOTS; i++) {
        struct ev_slot *s = &t->slots[i];
        int live = 0;
        for (int j = 0; j < EV_HOLDERS; j++) {
            if (s->holders[j] && !alive(s->holders[j])) s->holders[j] = 0;
            if (s->holders[j]) live++;
        }
        if (!live) { if (free_slot < 0) free_slot = i; }
        else if (found < 0 && strcmp(s->name, name) == 0) found = i;
    }
    *existed = found >= 0;
    if (found < 0 && free_slot >= 0) {
        struct ev_slot *s = &t->slots[free_slot];
        snprintf(s->name, sizeof s->name, "%s", name);
        s->manual = manual;
        __atomic_store_n(&s->signalled, initial, __ATOMIC_SEQ_CST);
        found = free_slot;
    }
    if (found >= 0) {
        int j = 0;
        while (j < EV_HOLDERS && t->slots[found].holders[j]) j++;
        if (j < EV_HOLDERS) t->slots[found].holders[j] = getpid();
        else found = -1;
    }
    if (ev_fd >= 0) flock(ev_fd, LOCK_UN);
    return found;
}

/* with lock held */
static void ev_release(int slot)
{
    struct ev_slot *s = &evt->slots[slot];
    if (ev_fd >= 0) flock(ev_fd, LOCK_EX);
    for (int j = 0; j < EV_HOLDERS; j++)
        if (s->holders[j] == getpid()) { s->holders[j] = 0; break; }
    if (ev_fd >= 0) flock(ev_fd, LOCK_UN);
}

static void ev_changed(void)
{
    __atomic_add_fetch(&evt->gen, 1, __ATOMIC_SEQ_CST);
    syscall(SYS_futex, &evt->gen, FUTEX_WAKE, INT32_MAX, NULL, NULL, 0);
}

static void *open_event(const char *n, BOOL manual, BOOL initial, int create)
{
    int existed = 0;
    pthread_mutex_lock(&lock);
    struct obj *o = n[0] ? find_named(K_EVENT, n) : NULL;
    if (o) {
        o->refs++;
        existed = 1;
    } else {
        int slot = -1;
        ev_table();
        if (n[0] && (slot = ev_hold(n, manual, initial, &existed)) < 0) {
            pthread_mutex_unlock(&lock);
            last_error = ERROR_NOT_SUPPORTED;
            return NULL;
        }
        o = new_obj(K_EVENT, n);
        o->slot = slot;
        o->signalled = initial;
        o->manual = slot >= 0 ? evt->slots[slot].manual : manual;
        o->state = slot >= 0 ? &evt->slots[slot].signalled : &o->signalled;
    }
    pthread_mutex_unlock(&lock);
    last_error = existed && create ? ERROR_ALREADY_EXISTS : 0;
    return o;
}

void *CreateEvent(void *attr, BOOL manual, BOOL initial, const WCHAR *name)
{
    char n[128];
    to_ascii(name, n, sizeof n);
    return open_event(n, manual, initial, 1);
}

/* The system's own named events (e.g. the power manager's) exist on the device: opening one that
   nobody created yet makes it, manual-reset and not signalled. */
void *OpenEvent(uint32_t access, BOOL inherit, const WCHAR *name)
{
    char n[128];
    to_ascii(name, n, sizeof n);
    if (!n[0]) { last_error = ERROR_FILE_NOT_FOUND; return NULL; }
    return open_event(n, 1, 0, 0);
}

/* 1 = pulse, 2 = reset, 3 = set */
BOOL EventModify(void *h, uint32_t func)
{
    struct obj *o = as(h, K_EVENT);
    if (!o) { last_error = ERROR_INVALID_HANDLE; return 0; }
    if (func == 2) { __atomic_store_n(o->state, 0, __ATOMIC_SEQ_CST); return 1; }
    __atomic_store_n(o->state, 1, __ATOMIC_SEQ_CST);
    ev_changed();
    if (func == 1) {
        /* a pulse wakes the waiters present now and leaves the event reset */
        sched_yield();
        __atomic_store_n(o->state, 0, __ATOMIC_SEQ_CST);
    }
    return 1;
}

BOOL ResetEvent(void *h) { return EventModify(h, 2); }

static void deadline(struct timespec *ts, uint32_t ms, clockid_t clock)
{
    clock_gettime(clock, ts);
    ts->tv_sec += ms / 1000;
    ts->tv_nsec += (long)(ms % 1000) * 1000000L;
    if (ts->tv_nsec >= 1000000000L) { ts->tv_sec++; ts->tv_nsec -= 1000000000L; }
}

/* Takes the signalled events the wait asks for (an auto-reset one is reset by taking it). */
static uint32_t ev_take(uint32_t n, void **handles, BOOL all)
{
    if (!all) {
        for (uint32_t i = 0; i < n; i++) {
            struct obj *o = handles[i];
            int one = 1;
            if (o->manual ? __atomic_load_n(o->state, __ATOMIC_SEQ_CST)
                          : __atomic_compare_exchange_n(o->state, &one, 0, 0, __ATOMIC_SEQ_CST, __ATOMIC_SEQ_CST))
                return WAIT_OBJECT_0 + i;
        }
        return WAIT_FAILED;
    }
    for (uint32_t i = 0; i < n; i++)
        if (!__atomic_load_n(((struct obj *)handles[i])->state, __ATOMIC_SEQ_CST)) return WAIT_FAILED;
    for (uint32_t i = 0; i < n; i++) {
        struct obj *o = handles[i];
        int one = 1;
        if (!o->manual && !__atomic_compare_exchange_n(o->state, &one, 0, 0, __ATOMIC_SEQ_CST, __ATOMIC_SEQ_CST)) {
            /* another waiter took it first: give back what this one took */
            while (i-- > 0)
                if (!((struct obj *)handles[i])->manual) __atomic_store_n(((struct obj *)handles[i])->state, 1, __ATOMIC_SEQ_CST);
            ev_changed();
            return WAIT_FAILED;
        }
    }
    return WAIT_OBJECT_0;
}

uint32_t WaitForMultipleObjects(uint32_t n, void **handles, BOOL all, uint32_t ms)
{
    struct timespec end, now, left;
    if (n == 0 || !handles) { last_error = ERROR_INVALID_HANDLE; return WAIT_FAILED; }
    for (uint32_t i = 0; i < n; i++)
        if (!as(handles[i], K_EVENT)) { last_error = ERROR_INVALID_HANDLE; return WAIT_FAILED; }
    deadline(&end, ms, CLOCK_MONOTONIC);
    for (;;) {
        int gen = __atomic_load_n(&evt->gen, __ATOMIC_SEQ_CST);
        uint32_t hit = ev_take(n, handles, all);
        if (hit != WAIT_FAILED) return hit;
        if (ms != INFINITE) {
            clock_gettime(CLOCK_MONOTONIC, &now);
            left.tv_sec = end.tv_sec - now.tv_sec;
            left.tv_nsec = end.tv_nsec - now.tv_nsec;
            if (left.tv_nsec < 0) { left.tv_sec--; left.tv_nsec += 1000000000L; }
            if (left.tv_sec < 0) return WAIT_TIMEOUT;
        }
        syscall(SYS_futex, &evt->gen, FUTEX_WAIT, gen, ms == INFINITE ? NULL : &left, NULL, 0);
    }
}

uint32_t WaitForSingleObject(void *h, uint32_t ms)
{
    return WaitForMultipleObjects(1, &h, 0, ms);
}

/* ---- shared memory (named mappings live in /dev/shm, so other processes see them) ---- */

struct view { void *addr; size_t len; struct view *next; };
static struct view *views = NULL;

void *CreateFileMapping(void *file, void *attr, uint32_t protect, uint32_t hi, uint32_t lo, const WCHAR *name)
{
    char n[128], path[160];
    size_t size = ((size_t)hi << 32) | lo;
    to_ascii(name, n, sizeof n);
    if (file != INVALID_HANDLE_VALUE) { last_error = ERROR_NOT_SUPPORTED; return NULL; }
    pthread_mutex_lock(&lock);
    struct obj *o = new_obj(K_MAPPING, NULL);
    o->size = size;
    last_error = 0;
    if (n[0]) {
        snprintf(path, sizeof path, "/dev/shm/coredll.%s", n);
        o->fd = open(path, O_RDWR | O_CREAT | O_EXCL, 0600);
        if (o->fd < 0 && errno == EEXIST) {
            o->fd = open(path, O_RDWR);
            last_error = ERROR_ALREADY_EXISTS;
        }
        struct stat st;
        if (o->fd < 0 || fstat(o->fd, &st) != 0 || ((size_t)st.st_size < size && ftruncate(o->fd, size) != 0)) {
            if (o->fd >= 0) close(o->fd);
            free(o);
            pthread_mutex_unlock(&lock);
            last_error = ERROR_PRIVILEGE_NOT_HELD;
            return NULL;
        }
    }
    pthread_mutex_unlock(&lock);
    return o;
}

void *MapViewOfFile(void *h, uint32_t access, uint32_t hi, uint32_t lo, uint32_t bytes)
{
    struct obj *o = as(h, K_MAPPING);
    if (!o) { last_error = ERROR_INVALID_HANDLE; return NULL; }
    size_t off = ((size_t)hi << 32) | lo;
    size_t len = bytes ? bytes : o->size - off;
    void *p = o->fd >= 0 ? mmap(NULL, len, PROT_READ | PROT_WRITE, MAP_SHARED, o->fd, off)
                         : mmap(NULL, len, PROT_READ | PROT_WRITE, MAP_SHARED | MAP_ANONYMOUS, -1, 0);
    if (p == MAP_FAILED) { last_error = ERROR_NOT_SUPPORTED; return NULL; }
    struct view *v = malloc(sizeof *v);
    v->addr = p;
    v->len = len;
    pthread_mutex_lock(&lock);
    v->next = views;
    views = v;
    pthread_mutex_unlock(&lock);
    return p;
}

BOOL UnmapViewOfFile(void *addr)
{
    pthread_mutex_lock(&lock);
    for (struct view **pv = &views; *pv; pv = &(*pv)->next) {
        if ((*pv)->addr == addr) {
            struct view *v = *pv;
            *pv = v->next;
            pthread_mutex_unlock(&lock);
            munmap(v->addr, v->len);
            free(v);
            return 1;
        }
    }
    pthread_mutex_unlock(&lock);
    last_error = ERROR_INVALID_HANDLE;
    return 0;
}

/* ---- message queues: nothing is ever posted on an idle device ---- */

void *CreateMsgQueue(const WCHAR *name, void *options)
{
    pthread_mutex_lock(&lock);
    struct obj *o = new_obj(K_QUEUE, NULL);
    pthread_mutex_unlock(&lock);
    return o;
}

BOOL ReadMsgQueue(void *h, void *buffer, uint32_t size, uint32_t *read, uint32_t ms, uint32_t *flags)
{
    struct obj *o = as(h, K_QUEUE);
    struct timespec ts;
    if (read) *read = 0;
    if (flags) *flags = 0;
    if (!o) { last_error = ERROR_INVALID_HANDLE; return 0; }
    if (ms != INFINITE) deadline(&ts, ms, CLOCK_REALTIME);
    pthread_mutex_lock(&lock);
    while (!o->closed) {
        int rc = ms == INFINITE ? pthread_cond_wait(&changed, &lock) : pthread_cond_timedwait(&changed, &lock, &ts);
        if (rc == ETIMEDOUT) break;
    }
    pthread_mutex_unlock(&lock);
    last_error = o->closed ? ERROR_INVALID_HANDLE : WAIT_TIMEOUT;
    return 0;
}

BOOL CloseMsgQueue(void *h)
{
    struct obj *o = as(h, K_QUEUE);
    if (!o) return 0;
    pthread_mutex_lock(&lock);
    o->closed = 1; /* kept: a reader may still be waiting on it */
    pthread_cond_broadcast(&changed);
    pthread_mutex_unlock(&lock);
    return 1;
}

static int dummy_notification;
void *RequestDeviceNotifications(const void *devclass, void *queue, BOOL all) { return as(queue, K_QUEUE) ? &dummy_notification : NULL; }
BOOL StopDeviceNotifications(void *h) { return h == &dummy_notification; }

/* ---- handles ---- */

static struct obj thread_or_process = { K_OTHER, 1 };

void *OpenThread(uint32_t access, BOOL inherit, uint32_t id) { return &thread_or_process; }
void *OpenProcess(uint32_t access, BOOL inherit, uint32_t id) { return &thread_or_process; }
BOOL CeSetThreadAffinity(void *h, uint32_t mask) { return h == &thread_or_process; }
BOOL CeSetProcessAffinity(void *h, uint32_t mask) { return h == &thread_or_process; }

struct com;
static struct com *com_of(intptr_t h);
static BOOL com_close(struct com *c);

BOOL CloseHandle(void *h)
{
    struct obj *o = h;
    if (!o || h == INVALID_HANDLE_VALUE) { last_error = ERROR_INVALID_HANDLE; return 0; }
    if (o == &thread_or_process) return 1;
    if (com_of((intptr_t)h)) return com_close(com_of((intptr_t)h));
    pthread_mutex_lock(&lock);
    if (o->kind == K_MAPPING) {
        if (o->fd >= 0) close(o->fd);
        free(o);
    } else if (o->kind == K_EVENT && --o->refs == 0) {
        if (o->slot >= 0) ev_release(o->slot);
        if (o->name[0]) {
            for (struct obj **p = &named; *p; p = &(*p)->next)
                if (*p == o) { *p = o->next; break; }
        }
        free(o);
    }
    pthread_mutex_unlock(&lock);
    return 1;
}

/* ---- COM ports ----
   "COMn:" opens the file that the environment variable VALDENOR_COMn names (e.g. one end of a socat
   pseudo-terminal pair, where a device stand-in answers); without it, or for any other device file,
   there is nothing there. The name comes as UTF-16 or, from callers without CharSet, as ANSI.
   A port handle is a small number (COM_TAG | slot): callers keep it in an int. */

#define COM_TAG 0x434F4D00u
#define COM_SLOTS 16
#define EV_RXCHAR 0x0001u
#define PURGE_TXCLEAR 0x0004u
#define PURGE_RXCLEAR 0x0008u

typedef struct {
    int32_t DCBlength, BaudRate;
    uint32_t flags;
    uint16_t wReserved, XonLim, XoffLim;
    uint8_t ByteSize, Parity, StopBits;
    char XonChar, XoffChar, ErrorChar, EofChar, EvtChar;
    uint16_t wReserved1;
} DCB;

typedef struct {
    uint32_t ReadIntervalTimeout, ReadTotalTimeoutMultiplier, ReadTotalTimeoutConstant;
    uint32_t WriteTotalTimeoutMultiplier, WriteTotalTimeoutConstant;
} COMMTIMEOUTS;

typedef struct {
    uint32_t Flags, cbInQue, cbOutQue;
} COMSTAT;

struct com {
    int fd;                 /* -1: slot free */
    DCB dcb;
    COMMTIMEOUTS to;
    uint32_t mask;
    unsigned mask_gen;
};

static struct com coms[COM_SLOTS];
static int coms_ready;

static struct com *com_of(intptr_t h)
{
    uint32_t v = (uint32_t)h;
    struct com *c;
    if ((v & 0xFFFFFF00u) != COM_TAG || (v & 0xFF) >= COM_SLOTS) return NULL;
    c = &coms[v & 0xFF];
    return c->fd >= 0 ? c : NULL;
}

static speed_t to_speed(int32_t baud)
{
    switch (baud) {
    case 1200: return B1200;   case 2400: return B2400;   case 4800: return B4800;
    case 9600: return B9600;   case 19200: return B19200; case 38400: return B38400;
    case 57600: return B57600; case 230400: return B230400; case 460800: return B460800;
    case 921600: return B921600;
    default: return B115200;
    }
}

/* Line settings of the DCB onto the terminal: speed, data bits, parity (none, odd, even), stop bits. */
static void apply_dcb(struct com *c)
{
    struct termios t;
    if (tcgetattr(c->fd, &t) != 0) return;
    cfmakeraw(&t);
    cfsetspeed(&t, to_speed(c->dcb.BaudRate));
    t.c_cflag &= ~(CSIZE | PARENB | PARODD | CSTOPB);
    t.c_cflag |= CLOCAL | CREAD;
    t.c_cflag |= c->dcb.ByteSize == 5 ? CS5 : c->dcb.ByteSize == 6 ? CS6 : c->dcb.ByteSize == 7 ? CS7 : CS8;
    if (c->dcb.Parity == 1) t.c_cflag |= PARENB | PARODD;
    else if (c->dcb.Parity == 2) t.c_cflag |= PARENB;
    if (c->dcb.StopBits == 2) t.c_cflag |= CSTOPB;
    t.c_cc[VMIN] = 0;
    t.c_cc[VTIME] = 0;
    tcsetattr(c->fd, TCSANOW, &t);
}

static void *com_open(int n)
{
    char var[32];
    const char *path;
    int fd, i;
    snprintf(var, sizeof var, "VALDENOR_COM%d", n);
    path = getenv(var);
    if (!path || !*path) { last_error = ERROR_FILE_NOT_FOUND; return INVALID_HANDLE_VALUE; }
    fd = open(path, O_RDWR | O_NOCTTY);
    if (fd < 0) { last_error = ERROR_FILE_NOT_FOUND; return INVALID_HANDLE_VALUE; }
    pthread_mutex_lock(&lock);
    if (!coms_ready) { for (i = 0; i < COM_SLOTS; i++) coms[i].fd = -1; coms_ready = 1; }
    for (i = 1; i < COM_SLOTS && coms[i].fd >= 0; i++) ;
    if (i == COM_SLOTS) { pthread_mutex_unlock(&lock); close(fd); last_error = ERROR_NOT_SUPPORTED; return INVALID_HANDLE_VALUE; }
    memset(&coms[i], 0, sizeof coms[i]);
    coms[i].fd = fd;
    coms[i].dcb.DCBlength = sizeof(DCB);
    coms[i].dcb.BaudRate = 9600;
    coms[i].dcb.ByteSize = 8;
    pthread_mutex_unlock(&lock);
    apply_dcb(&coms[i]);
    return (void *)(intptr_t)(COM_TAG | (uint32_t)i);
}

void *CreateFile(const WCHAR *name, uint32_t access, uint32_t share, int32_t sec, uint32_t disp, uint32_t flags, int32_t tmpl)
{
    char s[16];
    const unsigned char *b = (const unsigned char *)name;
    size_t i;
    int n;
    char colon;
    if (!name) { last_error = ERROR_FILE_NOT_FOUND; return INVALID_HANDLE_VALUE; }
    if (b[0] && b[1] == 0) to_ascii(name, s, sizeof s);    /* UTF-16 */
    else { for (i = 0; b[i] && i + 1 < sizeof s; i++) s[i] = (char)b[i]; s[i] = 0; }
    if ((s[0] == 'C' || s[0] == 'c') && (s[1] == 'O' || s[1] == 'o') && (s[2] == 'M' || s[2] == 'm')
        && sscanf(s + 3, "%d%c", &n, &colon) == 2 && colon == ':')
        return com_open(n);
    last_error = ERROR_FILE_NOT_FOUND;
    return INVALID_HANDLE_VALUE;
}

static BOOL com_close(struct com *c)
{
    pthread_mutex_lock(&lock);
    close(c->fd);
    c->fd = -1;
    c->mask_gen++;
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL GetCommState(intptr_t h, DCB *dcb)
{
    struct com *c = com_of(h);
    if (!c || !dcb) { last_error = ERROR_INVALID_HANDLE; return 0; }
    *dcb = c->dcb;
    return 1;
}

BOOL SetCommState(intptr_t h, const DCB *dcb)
{
    struct com *c = com_of(h);
    if (!c || !dcb) { last_error = ERROR_INVALID_HANDLE; return 0; }
    c->dcb = *dcb;
    apply_dcb(c);
    return 1;
}

BOOL GetCommTimeouts(intptr_t h, COMMTIMEOUTS *to)
{
    struct com *c = com_of(h);
    if (!c || !to) { last_error = ERROR_INVALID_HANDLE; return 0; }
    *to = c->to;
    return 1;
}

BOOL SetCommTimeouts(intptr_t h, const COMMTIMEOUTS *to)
{
    struct com *c = com_of(h);
    if (!c || !to) { last_error = ERROR_INVALID_HANDLE; return 0; }
    c->to = *to;
    return 1;
}

BOOL ClearCommError(intptr_t h, uint32_t *errors, COMSTAT *stat)
{
    struct com *c = com_of(h);
    int in = 0, out = 0;
    if (!c) { last_error = ERROR_INVALID_HANDLE; return 0; }
    if (errors) *errors = 0;
    ioctl(c->fd, FIONREAD, &in);
    ioctl(c->fd, TIOCOUTQ, &out);
    if (stat) { stat->Flags = 0; stat->cbInQue = in > 0 ? (uint32_t)in : 0; stat->cbOutQue = out > 0 ? (uint32_t)out : 0; }
    return 1;
}

/* Waits for the first byte as the total read timeout allows (none set: for ever; MAXDWORD interval with
   no totals: not at all), then takes what is there, up to n. */
BOOL ReadFile(intptr_t h, void *buf, int32_t n, int32_t *read_count, void *overlapped)
{
    struct com *c = com_of(h);
    struct pollfd p;
    int32_t got = 0;
    long wait_ms;
    if (read_count) *read_count = 0;
    if (!c) { last_error = ERROR_INVALID_HANDLE; return 0; }
    if (n <= 0) return 1;
    if (c->to.ReadIntervalTimeout == 0xFFFFFFFFu && c->to.ReadTotalTimeoutMultiplier == 0 && c->to.ReadTotalTimeoutConstant == 0)
        wait_ms = 0;
    else if (c->to.ReadTotalTimeoutMultiplier == 0 && c->to.ReadTotalTimeoutConstant == 0)
        wait_ms = -1;
    else
        wait_ms = (long)c->to.ReadTotalTimeoutConstant + (long)c->to.ReadTotalTimeoutMultiplier * n;
    p.fd = c->fd;
    p.events = POLLIN;
    if (poll(&p, 1, (int)wait_ms) > 0 && (p.revents & POLLIN)) {
        ssize_t r = read(c->fd, buf, (size_t)n);
        if (r > 0) got = (int32_t)r;
    }
    if (read_count) *read_count = got;
    return 1;
}

BOOL WriteFile(intptr_t h, const void *buf, int32_t n, int32_t *written, void *overlapped)
{
    struct com *c = com_of(h);
    int32_t done = 0;
    if (written) *written = 0;
    if (!c) { last_error = ERROR_INVALID_HANDLE; return 0; }
    while (done < n) {
        ssize_t r = write(c->fd, (const char *)buf + done, (size_t)(n - done));
        if (r < 0) { if (errno == EINTR || errno == EAGAIN) continue; break; }
        done += (int32_t)r;
    }
    if (written) *written = done;
    return done == n;
}

BOOL FlushFileBuffers(intptr_t h)
{
    struct com *c = com_of(h);
    if (!c) { last_error = ERROR_INVALID_HANDLE; return 0; }
    tcdrain(c->fd);
    return 1;
}

BOOL PurgeComm(intptr_t h, uint32_t what)
{
    struct com *c = com_of(h);
    if (!c) { last_error = ERROR_INVALID_HANDLE; return 0; }
    if (what & PURGE_RXCLEAR) tcflush(c->fd, TCIFLUSH);
    if (what & PURGE_TXCLEAR) tcflush(c->fd, TCOFLUSH);
    return 1;
}

BOOL SetCommMask(intptr_t h, uint32_t mask)
{
    struct com *c = com_of(h);
    if (!c) { last_error = ERROR_INVALID_HANDLE; return 0; }
    pthread_mutex_lock(&lock);
    c->mask = mask;
    c->mask_gen++;
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL GetCommMask(intptr_t h, uint32_t *mask)
{
    struct com *c = com_of(h);
    if (!c || !mask) { last_error = ERROR_INVALID_HANDLE; return 0; }
    *mask = c->mask;
    return 1;
}

/* Blocks until a byte is there (EV_RXCHAR in the mask). A new mask set meanwhile ends the wait with an
   empty event; closing the port ends it with failure. */
BOOL WaitCommEvent(intptr_t h, uint32_t *events, void *overlapped)
{
    struct com *c = com_of(h);
    unsigned gen;
    if (events) *events = 0;
    if (!c) { last_error = ERROR_INVALID_HANDLE; return 0; }
    gen = c->mask_gen;
    for (;;) {
        struct pollfd p;
        int r;
        if (c->fd < 0) { last_error = ERROR_INVALID_HANDLE; return 0; }
        if (c->mask_gen != gen) return 1;
        p.fd = c->fd;
        p.events = POLLIN;
        r = poll(&p, 1, 200);
        if (r > 0 && (p.revents & POLLIN) && (c->mask & EV_RXCHAR)) {
            if (events) *events = EV_RXCHAR;
            return 1;
        }
        if (r > 0 && !(p.revents & POLLIN)) usleep(200 * 1000);   /* other end gone: nothing to read */
        else if (r > 0) usleep(20 * 1000);                         /* data but no EV_RXCHAR asked for */
    }
}

/* ---- time and memory ---- */

int32_t GetTickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (int32_t)(uint32_t)(ts.tv_sec * 1000ULL + ts.tv_nsec / 1000000);
}

/* Idle device: all the time passed is idle time. */
int32_t GetIdleTime(void) { return GetTickCount(); }

/* The device's clock: the computer's clock plus an offset (microseconds) kept in the file that
   VALDENOR_CLOCK names. Setting it rewrites that offset; reading it goes through gettimeofday, to
   which the preloaded libdeviceclock.so adds the offset. Without VALDENOR_CLOCK it can't be set. */
typedef struct { uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;

static BOOL read_clock(SYSTEMTIME *st, int local)
{
    struct timeval tv;
    struct tm t;
    if (st == NULL || gettimeofday(&tv, NULL) != 0) return 0;
    time_t secs = tv.tv_sec;
    if (local) localtime_r(&secs, &t); else gmtime_r(&secs, &t);
    st->wYear = t.tm_year + 1900; st->wMonth = t.tm_mon + 1; st->wDayOfWeek = t.tm_wday; st->wDay = t.tm_mday;
    st->wHour = t.tm_hour; st->wMinute = t.tm_min; st->wSecond = t.tm_sec; st->wMilliseconds = tv.tv_usec / 1000;
    return 1;
}

static BOOL set_clock(SYSTEMTIME st, int local)
{
    const char *path = getenv("VALDENOR_CLOCK");
    struct tm t = { .tm_year = st.wYear - 1900, .tm_mon = st.wMonth - 1, .tm_mday = st.wDay,
                    .tm_hour = st.wHour, .tm_min = st.wMinute, .tm_sec = st.wSecond, .tm_isdst = -1 };
    time_t secs = local ? mktime(&t) : timegm(&t);
    struct timespec now;
    char tmp[4096];
    if (path == NULL || secs == (time_t)-1 || st.wMonth < 1 || st.wMonth > 12 || st.wDay < 1 || st.wDay > 31) return 0;
    clock_gettime(CLOCK_REALTIME, &now);   /* the computer's clock: clock_gettime is not offset */
    long long offset = (long long)(secs - now.tv_sec) * 1000000LL + st.wMilliseconds * 1000LL - now.tv_nsec / 1000;
    snprintf(tmp, sizeof(tmp), "%s.new", path);
    FILE *f = fopen(tmp, "w");
    if (f == NULL) return 0;
    fprintf(f, "%lld\n", offset);
    fclose(f);
    return rename(tmp, path) == 0;
}

BOOL GetSystemTime(SYSTEMTIME *st) { return read_clock(st, 0); }
BOOL GetLocalTime(SYSTEMTIME *st) { return read_clock(st, 1); }
BOOL SetSystemTime(SYSTEMTIME st) { return set_clock(st, 0); }
BOOL SetLocalTime(SYSTEMTIME st) { return set_clock(st, 1); }

void Sleep(int32_t ms) { usleep((useconds_t)ms * 1000); }

void *LocalAlloc(int32_t flags, int32_t size) { return (flags & 0x40) ? calloc(1, size > 0 ? size : 1) : malloc(size > 0 ? size : 1); }
void *LocalFree(void *p) { free(p); return NULL; }

typedef struct { int32_t len, load, totalPhys, availPhys, totalPage, availPage, totalVirt, availVirt; } MEMORYSTATUS;

static int32_t clamp(unsigned long long v) { return v > 0x7FFFFFFFULL ? 0x7FFFFFFF : (int32_t)v; }

void GlobalMemoryStatus(MEMORYSTATUS *m)
{
    struct sysinfo si;
    if (sysinfo(&si) != 0) return;
    unsigned long long total = (unsigned long long)si.totalram * si.mem_unit;
    unsigned long long avail = (unsigned long long)(si.freeram + si.bufferram) * si.mem_unit;
    m->len = sizeof *m;
    m->load = total ? (int32_t)(100 - avail * 100 / total) : 0;
    m->totalPhys = clamp(total);
    m->availPhys = clamp(avail);
    m->totalPage = 0;
    m->availPage = 0;
    m->totalVirt = 0x7FFFFFFF;
    m->availVirt = 0x7FFFFFFF;
}

BOOL GetDiskFreeSpaceEx(const WCHAR *dir, uint64_t *avail, uint64_t *total, uint64_t *freeb)
{
    char path[512];
    struct statvfs sv;
    to_path(dir, path, sizeof path);
    if (statvfs(path, &sv) != 0) { last_error = ERROR_FILE_NOT_FOUND; return 0; }
    if (avail) *avail = (uint64_t)sv.f_bavail * sv.f_frsize;
    if (total) *total = (uint64_t)sv.f_blocks * sv.f_frsize;
    if (freeb) *freeb = (uint64_t)sv.f_bfree * sv.f_frsize;
    return 1;
}

/* ---- stores: one USB disk (store DSK1:, a block device on USB, one partition mounted as \USB HD)
   while the folder /USB HD stands for it, where winpath puts \USB HD; no card ---- */

typedef struct { int32_t cbSize; WCHAR szDeviceName[8], szStoreName[32]; int32_t dwDeviceClass, dwDeviceType, sdi, dwDeviceFlags;
    int64_t snNumSectors; int32_t dwBytesPerSector; int64_t snFreeSectors, snBiggestPartCreatable, ftCreated, ftLastModified;
    int32_t dwAttributes, dwPartitionCount, dwMountCount; } STOREINFO;
typedef struct { int32_t cbSize; WCHAR szPartitionName[32], szFileSys[32], szVolumeName[260]; int64_t snNumSectors, ftCreated, ftLastModified;
    int32_t dwAttributes; uint8_t bPartType; } PARTINFO;
static int usb_disk(void) { struct stat st; return stat("/USB HD", &st) == 0 && S_ISDIR(st.st_mode); }
static void to_wide(WCHAR *w, const char *s) { while ((*w++ = (unsigned char)*s++)); }
void *FindFirstStore(STOREINFO *info)
{
    if (!usb_disk()) { last_error = 18; return INVALID_HANDLE_VALUE; }
    memset((char *)info + sizeof info->cbSize, 0, sizeof *info - sizeof info->cbSize);
    to_wide(info->szDeviceName, "DSK1:");
    to_wide(info->szStoreName, "USB Disk");
    info->dwDeviceClass = 1;            /* block device */
    info->dwDeviceType = 0x400;         /* on USB */
    info->dwBytesPerSector = 512;
    info->dwPartitionCount = info->dwMountCount = 1;
    return (void *)1;
}
BOOL FindNextStore(void *h, void *info) { last_error = 18; return 0; }
BOOL FindCloseStore(void *h) { return 1; }
void *OpenStore(const WCHAR *name)
{
    char path[16];
    to_path(name, path, sizeof path);
    if (strcmp(path, "DSK1:") == 0 && usb_disk()) return (void *)2;
    last_error = ERROR_FILE_NOT_FOUND;
    return INVALID_HANDLE_VALUE;
}
void *FindFirstPartition(void *store, PARTINFO *info)
{
    if (store != (void *)2) return INVALID_HANDLE_VALUE;
    memset((char *)info + sizeof info->cbSize, 0, sizeof *info - sizeof info->cbSize);
    to_wide(info->szPartitionName, "Part00");
    to_wide(info->szFileSys, "FATFS");
    to_wide(info->szVolumeName, "\\USB HD");
    return (void *)3;
}
BOOL FindNextPartition(void *h, void *info) { last_error = 18; return 0; }
BOOL FindClosePartition(void *h) { return 1; }

/* ---- system, power, sound, display ---- */

BOOL KernelIoControl(uint32_t code, void *in, int32_t insize, void *out, int32_t outsize, void *returned) { last_error = ERROR_NOT_SUPPORTED; return 0; }
uint32_t SetSystemPowerState(const WCHAR *state, uint32_t flags, uint32_t options) { return ERROR_NOT_SUPPORTED; }

/* The version resource (type RT_VERSION) of a program file, found as the loader finds it: the PE
   resource directory, type 16, its first name and language. Copies up to cap bytes into buf (when
   given) and answers the resource's size, 0 when the file has none. */
static int32_t version_resource(const WCHAR *file, void *buf, int32_t cap)
{
    char path[1024];
    struct stat st;
    uint8_t *p;
    int32_t size = 0;
    int fd;
    to_path(file, path, sizeof path);
    if ((fd = open(path, O_RDONLY)) < 0) { last_error = ERROR_FILE_NOT_FOUND; return 0; }
    if (fstat(fd, &st) != 0 || st.st_size < 64
        || (p = mmap(NULL, st.st_size, PROT_READ, MAP_PRIVATE, fd, 0)) == MAP_FAILED) { close(fd); return 0; }
    close(fd);
    uint32_t n = (uint32_t)st.st_size;
#define U16(o) ((uint32_t)(o) + 2 <= n ? (uint32_t)(p[o] | p[(o) + 1] << 8) : 0)
#define U32(o) ((uint32_t)(o) + 4 <= n ? (uint32_t)p[o] | p[(o) + 1] << 8 | p[(o) + 2] << 16 | (uint32_t)p[(o) + 3] << 24 : 0)
    uint32_t pe = U32(0x3C), opt = pe + 24, sec = opt + U16(pe + 20), nsec = U16(pe + 6);
    uint32_t dir = opt + (U16(opt) == 0x20B ? 112 : 96) + 2 * 8;   /* data directory 2: resources */
    uint32_t rva = U32(dir), root = 0, i, e, off = 0;
    if (U16(0) != 0x5A4D || U32(pe) != 0x4550 || rva == 0) goto done;
    for (i = 0; i < nsec; i++)
        if (rva >= U32(sec + 40 * i + 12) && rva < U32(sec + 40 * i + 12) + U32(sec + 40 * i + 16))
            root = U32(sec + 40 * i + 20) + rva - U32(sec + 40 * i + 12);
    if (root == 0) goto done;
    /* level 1: the entry with id 16; levels 2 and 3: the first entry */
    for (e = root + 16, i = 0; i < U16(root + 12) + U16(root + 14); i++, e += 8)
        if (U32(e) == 16) { off = U32(e + 4); break; }
    if (!(off & 0x80000000u)) goto done;
    off = U32(root + (off & 0x7FFFFFFFu) + 16 + 4);
    if (!(off & 0x80000000u)) goto done;
    off = U32(root + (off & 0x7FFFFFFFu) + 16 + 4);
    if (off & 0x80000000u) goto done;
    rva = U32(root + off);
    for (i = 0; i < nsec; i++)
        if (rva >= U32(sec + 40 * i + 12) && rva < U32(sec + 40 * i + 12) + U32(sec + 40 * i + 16)) {
            uint32_t at = U32(sec + 40 * i + 20) + rva - U32(sec + 40 * i + 12), len = U32(root + off + 4);
            if (at + len <= n) {
                size = (int32_t)len;
                if (buf) memcpy(buf, p + at, size < cap ? size : cap);
            }
        }
#undef U16
#undef U32
done:
    munmap(p, st.st_size);
    return size;
}

int32_t GetFileVersionInfoSize(const WCHAR *file, int32_t *handle)
{
    if (handle) *handle = 0;
    return version_resource(file, NULL, 0);
}
BOOL GetFileVersionInfo(const WCHAR *file, int32_t handle, int32_t len, void *buffer)
{
    return version_resource(file, buffer, len) > 0;
}
/* Only the root block "\\": the VS_FIXEDFILEINFO after the key "VS_VERSION_INFO" (offset 40). */
BOOL VerQueryValue(void *buffer, const WCHAR *sub, void **block, int32_t *len)
{
    uint8_t *v = buffer;
    uint32_t signature = v[40] | v[41] << 8 | v[42] << 16 | (uint32_t)v[43] << 24;
    if (!sub || sub[0] != '\\' || sub[1] != 0 || (v[2] | v[3] << 8) < 52 || signature != 0xFEEF04BDu) return 0;
    *block = v + 40;
    *len = v[2] | v[3] << 8;
    return 1;
}

static uint32_t wave_volume = 0xFFFFFFFFu;
int32_t waveOutGetVolume(void *hwo, uint32_t *volume) { *volume = wave_volume; return 0; }
int32_t waveOutSetVolume(void *hwo, uint32_t volume) { wave_volume = volume; return 0; }

/* The screen keeps its orientation: only "no rotation" is accepted. */
int32_t ChangeDisplaySettingsEx(const WCHAR *dev, void *devmode, void *hwnd, int32_t flags, void *param)
{
    const uint8_t *dm = devmode;
    int32_t orientation;
    memcpy(&orientation, dm + 188, sizeof orientation); /* DEVMODE.dmDisplayOrientation as SelreFen.OS lays it out */
    return orientation == 0 ? 0 : -2;
}

BOOL SipShowIM(uint32_t flags) { return 0; }

/* ---- windows: the program's windows are not native ones, so there is nothing to find or message; window procedures are kept below ---- */

void *FindWindow(const WCHAR *cls, const WCHAR *name) { return NULL; }
BOOL ShowWindow(void *hwnd, int32_t cmd) { return 0; }
BOOL EnableWindow(void *hwnd, BOOL enable) { return 0; }
void *GetForegroundWindow(void) { return NULL; }
BOOL CreateCaret(void *hwnd, int32_t bitmap, int32_t w, int32_t h) { return 0; }
BOOL SetCaretPos(int32_t x, int32_t y) { return 0; }
BOOL ShowCaret(void *hwnd) { return 0; }
BOOL HideCaret(void *hwnd) { return 0; }
BOOL DestroyCaret(void) { return 0; }
int32_t ShowCursor(BOOL show) { return show ? 0 : -1; }
int32_t ScrollWindowEx(void *hwnd, int32_t dx, int32_t dy, void *scroll, void *clip, void *rgn, void *update, uint32_t flags) { return 0; }

/* ---- window procedures and touch gestures ----
   Stands in for Windows CE's window manager as far as the subclassed controls use it, and for its
   touch gesture engine. The windows are Mono's; the procedure one installs with
   SetWindowLong(GWL_WNDPROC) is kept here for it: GetWindowLong gives it back (as 32 bits, which is
   how the callers keep it), CallWindowProc and SendMessage call a kept one, anything else goes to the
   default procedure, which leaves WM_GESTURE to the parent window.
   The touch panel's input is TouchPanelInput, fed by stubs/Touch/TouchPanel.cs from Mono's mouse
   messages with the window under the pointer and its ancestors, innermost first. A press and a release
   within TOUCH_SLOP pixels give GID_SELECT at the press (GID_HOLD when held HOLD_MS or more); a drag
   gives GID_BEGIN, GID_PAN (GF_BEGIN first, GF_END last) and GID_END, and a release while still moving
   fast GID_SCROLL and GID_INERTIA with the direction and speed (pixels a second) before GID_END. A
   gesture goes to the innermost window with a procedure, and to the next one while the procedure
   leaves it to the default one. Gesture() delivers the same way; GetGestureInfo reads the info of the
   message at hand. A press also sets PowerManager/UserActivity_Active and resets _Inactive, as CE's
   power manager does on any user input; UserIdleTimer(seconds), its user-idle time, starts its watch:
   once no press came in any process for that long (counted from the press or the first watch's start), it
   resets _Active and sets _Inactive. */

#define GWL_WNDPROC (-4)
#define WM_GESTURE 0x0119
#define GID_BEGIN 1
#define GID_END 2
#define GID_PAN 4
#define GID_SCROLL 8
#define GID_HOLD 9
#define GID_SELECT 10
#define GID_INERTIA 15
#define GF_BEGIN 1
#define GF_INERTIA 2
#define GF_END 4
#define TOUCH_SLOP 8
#define HOLD_MS 1000
#define FLICK_MS 100
#define FLICK_SPEED 300

typedef intptr_t (*WNDPROC)(void *hwnd, int32_t msg, intptr_t wparam, intptr_t lparam);

typedef struct {
    int32_t cbSize;
    uint32_t dwFlags, dwID;
    void *hwndTarget;
    int16_t x, y;
    uint32_t dwInstanceID, dwSequenceID;
    uint64_t ullArguments;
    uint32_t cbExtraArgs;
} GESTUREINFO;

struct wnd { void *hwnd; WNDPROC proc; struct wnd *next; };
static struct wnd *wnds;
static pthread_mutex_t wnd_lock = PTHREAD_MUTEX_INITIALIZER;

/* the gestures being delivered; a message's lParam points at one */
static struct gesture { GESTUREINFO gi; void *passed; } gestures[16];
static unsigned next_gesture;

static WNDPROC proc_of(void *hwnd)
{
    WNDPROC p = NULL;
    pthread_mutex_lock(&wnd_lock);
    for (struct wnd *w = wnds; w; w = w->next)
        if (w->hwnd == hwnd) { p = w->proc; break; }
    pthread_mutex_unlock(&wnd_lock);
    return p;
}

static struct gesture *gesture_of(intptr_t h)
{
    struct gesture *g = (struct gesture *)h;
    return g >= gestures && g < gestures + 16 ? g : NULL;
}

static intptr_t default_proc(void *hwnd, int32_t msg, intptr_t wparam, intptr_t lparam)
{
    struct gesture *g = msg == WM_GESTURE ? gesture_of(lparam) : NULL;
    if (g) g->passed = hwnd;
    return 0;
}

int32_t GetWindowLong(void *hwnd, int32_t index)
{
    return index == GWL_WNDPROC ? (int32_t)(intptr_t)proc_of(hwnd) : 0;
}

/* Setting 0 (what GetWindowLong gave before any was installed) takes the window's procedure away. */
intptr_t SetWindowLong(void *hwnd, int32_t index, intptr_t value)
{
    if (index != GWL_WNDPROC) return 0;
    WNDPROC old = NULL;
    pthread_mutex_lock(&wnd_lock);
    struct wnd **p = &wnds;
    while (*p && (*p)->hwnd != hwnd) p = &(*p)->next;
    if (*p) old = (*p)->proc;
    if (value && !*p && (*p = calloc(1, sizeof **p))) (*p)->hwnd = hwnd;
    if (value && *p) (*p)->proc = (WNDPROC)value;
    else if (*p) { struct wnd *w = *p; *p = w->next; free(w); }
    pthread_mutex_unlock(&wnd_lock);
    return (intptr_t)old;
}

/* A procedure is known by its full address or by the 32 bits GetWindowLong gave. */
intptr_t CallWindowProc(void *proc, void *hwnd, int32_t msg, intptr_t wparam, intptr_t lparam)
{
    WNDPROC p = NULL;
    pthread_mutex_lock(&wnd_lock);
    for (struct wnd *w = wnds; proc && w && !p; w = w->next)
        if ((uint32_t)(uintptr_t)w->proc == (uint32_t)(uintptr_t)proc) p = w->proc;
    pthread_mutex_unlock(&wnd_lock);
    return (p ? p : default_proc)(hwnd, msg, wparam, lparam);
}

int32_t SendMessage(void *hwnd, int32_t msg, intptr_t wparam, intptr_t lparam)
{
    WNDPROC p = proc_of(hwnd);
    return (int32_t)(p ? p : default_proc)(hwnd, msg, wparam, lparam);
}

BOOL GetGestureInfo(intptr_t h, GESTUREINFO *info)
{
    struct gesture *g = gesture_of(h);
    if (!g || !info) { last_error = ERROR_INVALID_HANDLE; return 0; }
    int32_t size = info->cbSize;
    memcpy(info, &g->gi, size > 0 && (size_t)size < sizeof *info ? (size_t)size : sizeof *info);
    info->cbSize = size;
    return 1;
}

static void deliver(GESTUREINFO gi, void **windows, int n)
{
    struct gesture *g = &gestures[__atomic_fetch_add(&next_gesture, 1, __ATOMIC_SEQ_CST) % 16];
    gi.cbSize = sizeof gi;
    for (int i = 0; i < n; i++) {
        WNDPROC p = proc_of(windows[i]);
        if (!p) continue;
        gi.hwndTarget = windows[i];
        g->gi = gi;
        g->passed = NULL;
        p(windows[i], WM_GESTURE, gi.dwID, (intptr_t)g);
        if (!g->passed) break;
        /* on from the window that left it to the default procedure */
        int j = i;
        while (j < n && windows[j] != g->passed) j++;
        if (j < n) i = j;
    }
}

BOOL Gesture(void *hwnd, const GESTUREINFO *info, const void *extra)
{
    deliver(*info, &hwnd, 1);
    return 1;
}

static struct { int down, panning, x0, y0, x, y, px, py; uint32_t t0, t, pt; } touch;

static void send_gesture(uint32_t id, uint32_t flags, int x, int y, uint64_t args, void **windows, int n)
{
    GESTUREINFO gi = { 0, flags, id, NULL, (int16_t)x, (int16_t)y, 0, 0, args, 0 };
    deliver(gi, windows, n);
}

static struct obj *user_active, *user_inactive;
static uint32_t user_idle_ms;

static void *user_idle(void *unused)
{
    for (;; sleep(1))
        if ((uint32_t)GetTickCount() - evt->last_input >= user_idle_ms && !*user_inactive->state) {
            EventModify(user_active, 2);
            EventModify(user_inactive, 3);
        }
    return NULL;
}

void UserIdleTimer(uint32_t seconds)
{
    pthread_t t;
    if (!seconds || user_inactive) return;
    user_idle_ms = seconds * 1000;
    user_active = open_event("PowerManager_UserActivity_Active", 1, 0, 0);
    user_inactive = open_event("PowerManager_UserActivity_Inactive", 1, 0, 1);
    /* the first watch (no running process holds the event) starts the count */
    if (last_error != ERROR_ALREADY_EXISTS) evt->last_input = (uint32_t)GetTickCount();
    if (user_active && user_inactive && pthread_create(&t, NULL, user_idle, NULL) == 0) pthread_detach(t);
}

/* what: 1 press, 0 move, 2 release; at (x, y) on the screen, at ms (a tick count). */
void TouchPanelInput(int32_t what, int32_t x, int32_t y, uint32_t ms, void **windows, int32_t n)
{
    if (what == 1) {
        void *active = open_event("PowerManager_UserActivity_Active", 1, 0, 0);
        void *inactive = open_event("PowerManager_UserActivity_Inactive", 1, 0, 0);
        evt->last_input = (uint32_t)GetTickCount();
        if (inactive) { EventModify(inactive, 2); CloseHandle(inactive); }
        if (active) { EventModify(active, 3); CloseHandle(active); }
        touch.down = 1; touch.panning = 0;
        touch.x0 = touch.x = touch.px = x; touch.y0 = touch.y = touch.py = y;
        touch.t0 = touch.t = touch.pt = ms;
        return;
    }
    if (!touch.down) return;
    if (x != touch.x || y != touch.y) {
        touch.px = touch.x; touch.py = touch.y; touch.pt = touch.t;
        touch.x = x; touch.y = y; touch.t = ms;
        if (!touch.panning && (abs(x - touch.x0) > TOUCH_SLOP || abs(y - touch.y0) > TOUCH_SLOP)) {
            touch.panning = 1;
            send_gesture(GID_BEGIN, 0, touch.x0, touch.y0, 0, windows, n);
            send_gesture(GID_PAN, GF_BEGIN, touch.x0, touch.y0, 0, windows, n);
        }
        if (touch.panning && what == 0) send_gesture(GID_PAN, 0, x, y, 0, windows, n);
    }
    if (what == 0) return;
    touch.down = 0;
    if (!touch.panning) {
        send_gesture(ms - touch.t0 >= HOLD_MS ? GID_HOLD : GID_SELECT, 0, touch.x0, touch.y0, 0, windows, n);
        return;
    }
    /* the speed of the last move (along its main direction), if the pointer was still moving */
    int dx = touch.x - touch.px, dy = touch.y - touch.py;
    uint32_t dt = touch.t - touch.pt;
    uint32_t speed = ms - touch.t > FLICK_MS ? 0 : (uint32_t)(abs(dx) > abs(dy) ? abs(dx) : abs(dy)) * 1000u / (dt ? dt : 1);
    if (speed > 0xFFFF) speed = 0xFFFF;
    if (speed < FLICK_SPEED) {
        send_gesture(GID_PAN, GF_END, x, y, 0, windows, n);
    } else {
        /* GID_SCROLL_DIR: 0 up, 1 down, 2 left, 3 right */
        uint32_t dir = abs(dx) >= abs(dy) ? (dx < 0 ? 2 : 3) : (dy < 0 ? 0 : 1);
        uint64_t args = (uint64_t)(dir << 16 | speed) << 32;
        send_gesture(GID_PAN, GF_END | GF_INERTIA, x, y, 0, windows, n);
        send_gesture(GID_SCROLL, 0, x, y, args, windows, n);
        send_gesture(GID_INERTIA, 0, x, y, args, windows, n);
    }
    send_gesture(GID_END, 0, x, y, 0, windows, n);
}

/* ---- drawing: device contexts on Mono's libgdiplus ----
   Under Mono, Graphics.GetHdc hands out the libgdiplus Graphics itself as the HDC and Font.ToHfont the
   libgdiplus Font as the HFONT. So DrawText and StretchBlt work on those through libgdiplus's flat API
   and cairo (both already loaded by Mono; found with dlopen). Each DC keeps the font selected into it,
   its text colour and background mode (as CE, per DC, in a small table). GetDC and CreateCompatibleDC
   hand out DCs of this stand-in (numbers below 0x10000, never a pointer): they measure text on a 1x1
   bitmap. Pens, brushes and stock objects are numbers below 0x10000 too and select nothing. */
#include <dlfcn.h>
#include <stddef.h>

typedef struct { float x, y, w, h; } RECTF;
typedef struct { int32_t left, top, right, bottom; } RECT;

#define GDI_FUNCS(X) \
    X(gdip, int, GdipCreateFromHDC, (void *, void **)) \
    X(gdip, int, GdipDeleteGraphics, (void *)) \
    X(gdip, int, GdipCreateBitmapFromScan0, (int, int, int, int, void *, void **)) \
    X(gdip, int, GdipGetImageGraphicsContext, (void *, void **)) \
    X(gdip, int, GdipGetGenericFontFamilySansSerif, (void **)) \
    X(gdip, int, GdipCreateFont, (void *, float, int, int, void **)) \
    X(gdip, int, GdipCreateStringFormat, (int, int, void **)) \
    X(gdip, int, GdipDeleteStringFormat, (void *)) \
    X(gdip, int, GdipSetStringFormatAlign, (void *, int)) \
    X(gdip, int, GdipSetStringFormatLineAlign, (void *, int)) \
    X(gdip, int, GdipSetStringFormatTrimming, (void *, int)) \
    X(gdip, int, GdipSetStringFormatHotkeyPrefix, (void *, int)) \
    X(gdip, int, GdipMeasureString, (void *, const WCHAR *, int, void *, const RECTF *, void *, RECTF *, int *, int *)) \
    X(gdip, int, GdipDrawString, (void *, const WCHAR *, int, void *, const RECTF *, void *, void *)) \
    X(gdip, int, GdipCreateSolidFill, (uint32_t, void **)) \
    X(gdip, int, GdipDeleteBrush, (void *)) \
    X(gdip, int, GdipFillRectangle, (void *, void *, float, float, float, float)) \
    X(gdip, int, GdipSetClipRect, (void *, float, float, float, float, int)) \
    X(cairo, void *, cairo_get_target, (void *)) \
    X(cairo, void *, cairo_get_source, (void *)) \
    X(cairo, void, cairo_surface_flush, (void *)) \
    X(cairo, void, cairo_save, (void *)) \
    X(cairo, void, cairo_restore, (void *)) \
    X(cairo, void, cairo_identity_matrix, (void *)) \
    X(cairo, void, cairo_new_path, (void *)) \
    X(cairo, void, cairo_rectangle, (void *, double, double, double, double)) \
    X(cairo, void, cairo_clip, (void *)) \
    X(cairo, void, cairo_translate, (void *, double, double)) \
    X(cairo, void, cairo_scale, (void *, double, double)) \
    X(cairo, void, cairo_set_source_surface, (void *, void *, double, double)) \
    X(cairo, void, cairo_pattern_set_filter, (void *, int)) \
    X(cairo, void, cairo_set_operator, (void *, int)) \
    X(cairo, void, cairo_paint, (void *))
#define GDI_DECLARE(lib, ret, name, args) static ret (*p_##name) args;
GDI_FUNCS(GDI_DECLARE)

static pthread_mutex_t gdi_lock = PTHREAD_MUTEX_INITIALIZER;
static int gdi_state;           /* 0 not tried, 1 loaded, -1 missing */

static int gdi_ready(void)
{
    if (gdi_state == 0) {
        void *gdip = dlopen("libgdiplus.so.0", RTLD_NOW), *cairo = dlopen("libcairo.so.2", RTLD_NOW);
        if (!gdip) gdip = dlopen("libgdiplus.so", RTLD_NOW);
        gdi_state = gdip && cairo ? 1 : -1;
#define GDI_LOAD(lib, ret, name, args) if (gdi_state > 0 && !(p_##name = (ret (*) args)dlsym(lib, #name))) gdi_state = -1;
        GDI_FUNCS(GDI_LOAD)
    }
    return gdi_state > 0;
}

#define OWN_DC 0x8000           /* this stand-in's DCs: OWN_DC + slot */
#define IS_OBJECT(p) ((uintptr_t)(p) >= 0x10000)
#define DCS 256
#define OPAQUE 2

/* hdc 0: free slot. font NULL: the default font. */
static struct dc { void *hdc; void *font; int32_t text, bk; } dcs[DCS];
static int dc_next;

static intptr_t next_gdi = 0;
static void *gdi_handle(void) { return (void *)(0x1000 + (__sync_add_and_fetch(&next_gdi, 1) & 0x3FFF)); }

/* The slot of hdc; with make, a new one (a foreign DC takes the next slot round the table, not an own DC's). */
static struct dc *dc_of(void *hdc, int make)
{
    if ((uintptr_t)hdc >= OWN_DC && (uintptr_t)hdc < OWN_DC + DCS) return &dcs[(uintptr_t)hdc - OWN_DC];
    if (!IS_OBJECT(hdc)) return NULL;
    for (int i = 0; i < DCS; i++) if (dcs[i].hdc == hdc) return &dcs[i];
    if (!make) return NULL;
    for (int n = 0; n < DCS; n++) {
        struct dc *d = &dcs[dc_next];
        dc_next = (dc_next + 1) % DCS;
        if (!d->hdc || IS_OBJECT(d->hdc)) {
            *d = (struct dc){ hdc, NULL, 0, OPAQUE };
            return d;
        }
    }
    return NULL;
}

static void *own_dc(void)
{
    void *h = NULL;
    pthread_mutex_lock(&gdi_lock);
    for (int pass = 0; pass < 2 && !h; pass++)          /* a free slot, else one a foreign DC holds */
        for (int i = 0; i < DCS && !h; i++)
            if (pass ? IS_OBJECT(dcs[i].hdc) : !dcs[i].hdc) {
                h = (void *)(uintptr_t)(OWN_DC + i);
                dcs[i] = (struct dc){ h, NULL, 0, OPAQUE };
            }
    pthread_mutex_unlock(&gdi_lock);
    return h ? h : gdi_handle();
}

static BOOL free_dc(void *hdc)
{
    pthread_mutex_lock(&gdi_lock);
    struct dc *d = IS_OBJECT(hdc) ? NULL : dc_of(hdc, 0);
    if (d) d->hdc = NULL;
    pthread_mutex_unlock(&gdi_lock);
    return 1;
}

void *GetDC(void *hwnd) { return own_dc(); }
BOOL ReleaseDC(void *hwnd, void *hdc) { return free_dc(hdc); }
void *CreateCompatibleDC(void *hdc) { return own_dc(); }
BOOL DeleteDC(void *hdc) { return free_dc(hdc); }

void *SelectObject(void *hdc, void *obj)
{
    void *old = NULL;
    if (obj && !IS_OBJECT(obj)) return NULL;        /* a pen, brush or stock object */
    pthread_mutex_lock(&gdi_lock);
    struct dc *d = dc_of(hdc, 1);
    if (d) {
        old = d->font;
        d->font = obj;
    }
    pthread_mutex_unlock(&gdi_lock);
    return old;
}

/* A font is Mono's own object: deleting it only takes it out of the DCs that still hold it. */
BOOL DeleteObject(void *obj)
{
    pthread_mutex_lock(&gdi_lock);
    for (int i = 0; IS_OBJECT(obj) && i < DCS; i++)
        if (dcs[i].hdc && dcs[i].font == obj) dcs[i].font = NULL;
    pthread_mutex_unlock(&gdi_lock);
    return obj != NULL;
}

void *GetStockObject(int32_t index) { return (void *)(intptr_t)(0x100 + index); }
void *CreatePen(int32_t style, int32_t width, uint32_t color) { return gdi_handle(); }
void *CreateSolidBrush(int32_t color) { return gdi_handle(); }

/* Sets one of the DC's values (its text colour or background mode), returning the one before. */
static int32_t dc_swap(void *hdc, size_t field, int32_t value, int32_t old)
{
    pthread_mutex_lock(&gdi_lock);
    struct dc *d = dc_of(hdc, 1);
    if (d) {
        int32_t *p = (int32_t *)((char *)d + field);
        old = *p;
        *p = value;
    }
    pthread_mutex_unlock(&gdi_lock);
    return old;
}

int32_t SetBkMode(void *hdc, int32_t mode) { return dc_swap(hdc, offsetof(struct dc, bk), mode, OPAQUE); }
int32_t SetTextColor(void *hdc, int32_t color) { return dc_swap(hdc, offsetof(struct dc, text), color & 0xFFFFFF, 0); }

BOOL RoundRect(void *hdc, int32_t l, int32_t t, int32_t r, int32_t b, int32_t w, int32_t h) { return 1; }
int32_t GetObject(void *obj, int32_t size, void *out) { return 0; }
void *SHLoadDIBitmap(const WCHAR *file) { return NULL; }
int32_t AddFontResource(const WCHAR *file) { return 0; }

/* Whole pixels that cover v. */
static int32_t up(float v) { int32_t i = (int32_t)v; return i + (v > i); }

/* A Graphics to draw on for hdc (*made: delete it after): a new one on what Mono's Graphics draws on
   (GetHdc leaves that one busy), or for this stand-in's own DCs a 1x1 bitmap kept for measuring. */
static void *dc_graphics(void *hdc, int *made)
{
    static void *measuring;
    void *g = NULL, *bitmap = NULL;
    *made = 0;
    if (IS_OBJECT(hdc)) {
        if (p_GdipCreateFromHDC(hdc, &g) == 0) *made = 1;
        return *made ? g : NULL;
    }
    if (!measuring && p_GdipCreateBitmapFromScan0(1, 1, 0, 0x26200A, NULL, &bitmap) == 0)
        p_GdipGetImageGraphicsContext(bitmap, &measuring);
    return measuring;
}

/* CE's system font where a DC has none selected. */
static void *default_font(void)
{
    static void *font;
    void *family = NULL;
    if (!font && p_GdipGetGenericFontFamilySansSerif(&family) == 0) p_GdipCreateFont(family, 13, 0, 2, &font);
    return font;
}

#define DT_CENTER 0x1
#define DT_RIGHT 0x2
#define DT_VCENTER 0x4
#define DT_BOTTOM 0x8
#define DT_WORDBREAK 0x10
#define DT_SINGLELINE 0x20
#define DT_NOCLIP 0x100
#define DT_CALCRECT 0x400
#define DT_NOPREFIX 0x800
#define DT_PATH_ELLIPSIS 0x4000
#define DT_END_ELLIPSIS 0x8000
#define DT_WORD_ELLIPSIS 0x40000

/* The string format that lays text out as DrawText does with these DT_ flags: lines break at line ends
   (not with DT_SINGLELINE) and with DT_WORDBREAK at the rectangle's width; an ellipsis ends each line
   that is too long; '&' marks a mnemonic unless DT_NOPREFIX; vertical centring and bottom alignment
   apply to a single line. Drawing clips by itself (dc_clip). */
static void *text_format(int32_t format, int calc)
{
    void *sf = NULL;
    int flags = 0x800;                                       /* trailing spaces count, as in GDI */
    int ellipsis = !calc && (format & (DT_END_ELLIPSIS | DT_WORD_ELLIPSIS | DT_PATH_ELLIPSIS));
    if (!ellipsis && ((format & DT_SINGLELINE) || !(format & DT_WORDBREAK))) flags |= 0x1000;   /* no wrap */
    if (!calc) flags |= 0x4000;                              /* no clip */
    if (p_GdipCreateStringFormat(flags, 0, &sf) != 0) return NULL;
    if (!calc) {
        p_GdipSetStringFormatAlign(sf, (format & DT_CENTER) ? 1 : (format & DT_RIGHT) ? 2 : 0);
        p_GdipSetStringFormatLineAlign(sf, !(format & DT_SINGLELINE) ? 0 : (format & DT_VCENTER) ? 1 : (format & DT_BOTTOM) ? 2 : 0);
        p_GdipSetStringFormatTrimming(sf, (format & DT_END_ELLIPSIS) ? 3 : (format & DT_WORD_ELLIPSIS) ? 4 : (format & DT_PATH_ELLIPSIS) ? 5 : 0);
    }
    p_GdipSetStringFormatHotkeyPrefix(sf, (format & DT_NOPREFIX) ? 0 : 1);
    return sf;
}

/* Draws the text in the DC's font and text colour within the rectangle (on a white box where the
   background mode is opaque), or with DT_CALCRECT only sets the rectangle's right and bottom to the
   text's bounds. Returns the text's height. */
int32_t DrawText(void *hdc, const WCHAR *text, int32_t count, RECT *rc, int32_t format)
{
    int32_t n = 0, m = 0, height = 0, made = 0;
    if (count < 0) while (text[n]) n++; else n = count;
    WCHAR *s = malloc(((size_t)n + 1) * sizeof(WCHAR));
    if (!s) return 0;
    for (int32_t i = 0; i < n; i++)
        if (!((format & DT_SINGLELINE) && (text[i] == '\r' || text[i] == '\n'))) s[m++] = text[i];
    pthread_mutex_lock(&gdi_lock);
    struct dc *d = dc_of(hdc, 0), state = d ? *d : (struct dc){ hdc, NULL, 0, OPAQUE };
    int calc = (format & DT_CALCRECT) != 0;
    void *g = gdi_ready() ? dc_graphics(hdc, &made) : NULL, *font = g ? (state.font ? state.font : default_font()) : NULL;
    void *sf = font ? text_format(format, calc) : NULL, *brush = NULL;
    if (sf) {
        int wrap = (format & DT_WORDBREAK) && !(format & DT_SINGLELINE);
        RECTF layout = { rc->left, rc->top, calc && !wrap ? 0 : rc->right - rc->left, calc ? 0 : rc->bottom - rc->top }, box = { 0 };
        p_GdipMeasureString(g, s, m, font, &layout, sf, &box, NULL, NULL);
        height = up(box.h);
        if (calc) {
            rc->right = rc->left + up(box.w);
            rc->bottom = rc->top + height;
        } else {
            /* libgdiplus puts the glyphs' top at the rectangle's top, GDI the line's top: move down by the difference */
            int la = !(format & DT_SINGLELINE) ? 0 : (format & DT_VCENTER) ? 1 : (format & DT_BOTTOM) ? 2 : 0;
            float dy = layout.y + (la == 1 ? (layout.h - box.h) / 2 : la == 2 ? layout.h - box.h : 0) - box.y;
            if (!(format & DT_NOCLIP)) p_GdipSetClipRect(g, layout.x, layout.y, layout.w, layout.h, 0);
            layout.y += dy;
            if (state.bk == OPAQUE && m > 0 && p_GdipCreateSolidFill(0xFFFFFFFF, &brush) == 0) {
                p_GdipFillRectangle(g, brush, box.x, box.y + dy, box.w, box.h);
                p_GdipDeleteBrush(brush);
            }
            uint32_t c = (uint32_t)state.text;
            if (p_GdipCreateSolidFill(0xFF000000 | (c & 0xFF) << 16 | (c & 0xFF00) | (c >> 16 & 0xFF), &brush) == 0) {
                p_GdipDrawString(g, s, m, font, &layout, sf, brush);
                p_GdipDeleteBrush(brush);
            }
            if (la) height = up(box.y + dy + box.h) - rc->top;
        }
        p_GdipDeleteStringFormat(sf);
    }
    if (made) p_GdipDeleteGraphics(g);
    pthread_mutex_unlock(&gdi_lock);
    free(s);
    return height;
}

/* libgdiplus's Graphics opens with its back end (0: cairo) and its cairo context. */
struct gdip_graphics { int backend; void *ct; };

/* Copies the source rectangle of one Graphics' surface onto the destination rectangle of the other,
   stretched pixel by pixel (SRCCOPY, as GDI's default stretch mode). */
BOOL StretchBlt(void *d, int32_t x, int32_t y, int32_t w, int32_t h, void *s, int32_t sx, int32_t sy, int32_t sw, int32_t sh, uint32_t rop)
{
    struct gdip_graphics *dg = d, *sg = s;
    if (!IS_OBJECT(d) || !IS_OBJECT(s) || w <= 0 || h <= 0 || sw <= 0 || sh <= 0) return 0;
    pthread_mutex_lock(&gdi_lock);
    BOOL ok = gdi_ready() && dg->backend == 0 && sg->backend == 0;
    if (ok) {
        void *src = p_cairo_get_target(sg->ct);
        p_cairo_surface_flush(src);
        p_cairo_save(dg->ct);
        p_cairo_identity_matrix(dg->ct);
        p_cairo_new_path(dg->ct);
        p_cairo_rectangle(dg->ct, x, y, w, h);
        p_cairo_clip(dg->ct);
        p_cairo_translate(dg->ct, x, y);
        p_cairo_scale(dg->ct, (double)w / sw, (double)h / sh);
        p_cairo_set_source_surface(dg->ct, src, -sx, -sy);
        p_cairo_pattern_set_filter(p_cairo_get_source(dg->ct), 3);     /* nearest */
        p_cairo_set_operator(dg->ct, 1);                                 /* source */
        p_cairo_paint(dg->ct);
        p_cairo_restore(dg->ct);
        p_cairo_surface_flush(p_cairo_get_target(dg->ct));
    }
    pthread_mutex_unlock(&gdi_lock);
    return ok;
}

/* ---- SetForegroundWindow: the program's window handles are Mono's X windows; as any X program does, it asks
   the window manager to activate the window (_NET_ACTIVE_WINDOW sent to the root window). The stand-in for
   CE's window manager (stubs/StandIns/WindowManager.cs) grants it. libX11 is already loaded by Mono. ---- */

union x_event {
    struct { int type; unsigned long serial; int send_event; void *display; unsigned long window, message_type;
             int format; long l[5]; } client_message;
    long pad[24];
};

BOOL SetForegroundWindow(void *hwnd)
{
    static pthread_mutex_t x_lock = PTHREAD_MUTEX_INITIALIZER;
    static void *x11, *display;
    static unsigned long net_active_window;
    BOOL sent = 0;
    pthread_mutex_lock(&x_lock);
    if (!x11 && (x11 = dlopen("libX11.so.6", RTLD_NOW))) {
        void *(*open_display)(const char *) = dlsym(x11, "XOpenDisplay");
        unsigned long (*intern_atom)(void *, const char *, int) = dlsym(x11, "XInternAtom");
        if (open_display && intern_atom && (display = open_display(NULL)))
            net_active_window = intern_atom(display, "_NET_ACTIVE_WINDOW", 0);
    }
    if (display && hwnd) {
        unsigned long (*root_window)(void *) = dlsym(x11, "XDefaultRootWindow");
        int (*send_event)(void *, unsigned long, int, long, union x_event *) = dlsym(x11, "XSendEvent");
        int (*flush)(void *) = dlsym(x11, "XFlush");
        union x_event ev = { .client_message = { 33, 0, 1, display, (unsigned long)hwnd, net_active_window, 32, { 1 } } };
        sent = send_event(display, root_window(display), 0, (1L << 19) | (1L << 20), &ev) != 0;   /* ClientMessage; SubstructureNotify|Redirect */
        flush(display);
    }
    pthread_mutex_unlock(&x_lock);
    return sent;
}
