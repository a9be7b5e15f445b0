/*
 * Stand-in for the board library TdxAllLibrariesDll.dll: a plain, idle main board with only the
 * entry points the program calls. GPIO inputs read as their pull makes them (pulled up: high),
 * outputs read back what was set; I2C slaves are 256-byte register files that keep what is written
 * (zero at start, but for the charger and the smart battery of a board on mains power); the SPI
 * converter of the electric board reads its inputs as shorted; the board answers a few
 * system-information queries. The power button is held while the file PowerButton exists in the
 * working folder; the power manager's output reads off while StartedByCharger exists there. The one
 * interrupt that fires is the HART modem's (see "HART modem" below); no other does.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <fcntl.h>
#include <unistd.h>
#include <pthread.h>
#include <time.h>
#include <dlfcn.h>
#include <link.h>
#include <sys/ioctl.h>

typedef int BOOL;
typedef struct { uint16_t number; uint16_t type; } uIo;
typedef struct { uint32_t Major; uint32_t Minor; uint32_t Build; } tVersion;

/* ---- system information ---- */
#define BOARD_PID         0x00010100u   /* product 1, version 1, variant 0 */
#define BOARD_BSP_VERSION 0x01000000u   /* BSP 1.0 */
static const char *BOARD_SERIAL = "00000000";

static int handle_token;

void *Sys_Init(void) { return &handle_token; }
BOOL Sys_Deinit(void *h) { (void)h; return 1; }

uint32_t Sys_GetConfigInt(void *h, const char *name, uint32_t *value)
{
    (void)h;
    if (name == NULL || value == NULL) return 0;
    if (strcmp(name, "PID") == 0) { *value = BOARD_PID; return 1; }
    if (strcmp(name, "BSPVersion") == 0) { *value = BOARD_BSP_VERSION; return 1; }
    return 0;
}

/* Copies the value (at most maxBytes with its terminator); returns its length, 0 for unknown names. */
uint32_t Sys_GetConfigString(void *h, const char *name, char *value, uint32_t maxBytes)
{
    (void)h;
    if (name == NULL || value == NULL || maxBytes == 0) return 0;
    if (strcmp(name, "SerialNumber") != 0) return 0;
    size_t n = strlen(BOARD_SERIAL);
    if (n >= maxBytes) n = maxBytes - 1;
    memcpy(value, BOARD_SERIAL, n);
    value[n] = 0;
    return (uint32_t)n;
}

void Sys_GetVersion(tVersion *ver) { if (ver) { ver->Major = 1; ver->Minor = 0; ver->Build = 0; } }

/* ---- update library: settings kept per handle, restore checks the image file can be read ---- */
typedef struct { char filename[1024]; } UpdState;

void *Imx7Upd_Init(const char *registryPath) { (void)registryPath; return calloc(1, sizeof(UpdState)); }
BOOL Imx7Upd_RegistrySave(void *h) { return h != NULL; }

BOOL Imx7Upd_SetConfigString(void *h, const char *name, const char *value, int storageType)
{
    (void)storageType;
    if (h == NULL || name == NULL) return 0;
    if (strcmp(name, "filename") == 0 && value != NULL)
        snprintf(((UpdState *)h)->filename, sizeof(((UpdState *)h)->filename), "%s", value);
    return 1;
}

uint32_t Imx7Upd_Restore(void *h)
{
    if (h == NULL) return 0;
    FILE *f = fopen(((UpdState *)h)->filename, "rb");
    if (f == NULL) return 0;
    fclose(f);
    return 1;
}

/* ---- GPIO ---- */
#define MAX_IO 2048
#define IO_TYPE_GPIO 0
#define IO_TYPE_EXT_GPIO 1
typedef struct { int used, pullup, levelSet, level, dir, irqtrig; } IoState;
static IoState ios[MAX_IO];

static IoState *io_state(uIo io) { return &ios[(io.type * 1024u + io.number) % MAX_IO]; }

void *Gpio_Init(const char *portName) { (void)portName; return &handle_token; }
BOOL Gpio_Deinit(void *h) { return h != NULL; }
BOOL Gpio_Open(void *h) { return h != NULL; }
BOOL Gpio_Close(void *h) { return h != NULL; }
uIo Gpio_NormalizeIo(void *h, uIo io) { (void)h; return io; }
BOOL Gpio_ConfigureAsGpio(void *h, uIo io) { (void)h; io_state(io)->used = 1; return 1; }
BOOL Gpio_SetDir(void *h, uIo io, int dir) { (void)h; io_state(io)->dir = dir; return 1; }

BOOL Gpio_SetLevel(void *h, uIo io, int level)
{
    (void)h;
    io_state(io)->levelSet = 1;
    io_state(io)->level = level ? 1 : 0;
    return 1;
}

static int modem_carrier_pin(uIo io);
static volatile int modem_carrier;

/* The power button (extended GPIO 178) reads high, pressed, while the file PowerButton exists in
   the working folder: `touch PowerButton` presses it, `rm PowerButton` lets it go. */
#define POWER_BUTTON_PIN 178
#define POWER_BUTTON_FILE "PowerButton"
/* The power manager's on/off output (extended GPIO 77) reads off while the file StartedByCharger
   exists in the working folder: the charger, not the power button, switched the device on. */
#define POWER_MANAGER_ON_PIN 77
#define CHARGER_START_FILE "StartedByCharger"

int Gpio_GetLevel(void *h, uIo io)
{
    (void)h;
    if (modem_carrier_pin(io)) return modem_carrier;
    if (io.number == POWER_BUTTON_PIN && io.type == IO_TYPE_EXT_GPIO) return access(POWER_BUTTON_FILE, F_OK) == 0;
    if (io.number == POWER_MANAGER_ON_PIN && io.type == IO_TYPE_EXT_GPIO && access(CHARGER_START_FILE, F_OK) == 0) return 0;
    IoState *s = io_state(io);
    return s->levelSet ? s->level : s->pullup;
}

/* Takes "name=value" settings; the pull and the interrupt edge (irqtrig) are remembered. */
BOOL Gpio_SetConfigString(void *h, uIo io, const char *name, const char *value, int storageType)
{
    (void)h; (void)storageType;
    char setting[256];
    if (value == NULL) return 0;
    snprintf(setting, sizeof(setting), "%s%s%s", name ? name : "", name ? "=" : "", value);
    if (strncmp(setting, "pull=", 5) == 0)
        io_state(io)->pullup = strncmp(setting + 5, "up", 2) == 0;
    else if (strncmp(setting, "irqtrig=", 8) == 0)
        io_state(io)->irqtrig = strcmp(setting + 8, "rising") == 0 ? 1 : strcmp(setting + 8, "falling") == 0 ? 2 : 3;
    return 1;
}

uint32_t Gpio_GetConfigInt(void *h, uIo io, const char *name, uint32_t *value)
{
    (void)h;
    if (name == NULL || value == NULL || strcmp(name, "irq") != 0) return 0;
    *value = 0x100u + io.number;
    return 1;
}

/* ---- interrupts: a GPIO's irq number is 0x100 + its number and maps to the same SysIntr ---- */
#define MAX_INTR 8
static struct { uint32_t sysIntr; void *event; int enabled; } intrs[MAX_INTR];
static pthread_mutex_t intr_lock = PTHREAD_MUTEX_INITIALIZER;

void *Int_Init(void) { return &handle_token; }
BOOL Int_Deinit(void *h) { return h != NULL; }
uint32_t Int_RequestSysInterrupt(void *h, uint32_t irq) { return h != NULL && irq != 0 ? irq : 0; }

BOOL Int_ReleaseSysIntr(void *h, uint32_t sysIntr)
{
    (void)h;
    pthread_mutex_lock(&intr_lock);
    for (int i = 0; i < MAX_INTR; i++)
        if (intrs[i].sysIntr == sysIntr) intrs[i].sysIntr = 0, intrs[i].event = NULL;
    pthread_mutex_unlock(&intr_lock);
    return 1;
}

static void modem_start(void);

BOOL Int_InterruptInitialize(void *h, uint32_t sysIntr, void *hEvent, void *pvData, uint32_t size)
{
    (void)pvData; (void)size;
    if (h == NULL || sysIntr == 0 || hEvent == NULL) return 0;
    pthread_mutex_lock(&intr_lock);
    int i = 0;
    while (i < MAX_INTR - 1 && intrs[i].sysIntr != 0 && intrs[i].sysIntr != sysIntr) i++;
    intrs[i].sysIntr = sysIntr;
    intrs[i].event = hEvent;
    intrs[i].enabled = 0;
    pthread_mutex_unlock(&intr_lock);
    modem_start();
    return 1;
}

static void set_enabled(uint32_t sysIntr, int enabled)
{
    pthread_mutex_lock(&intr_lock);
    for (int i = 0; i < MAX_INTR; i++)
        if (intrs[i].sysIntr == sysIntr) intrs[i].enabled = enabled;
    pthread_mutex_unlock(&intr_lock);
}

/* InterruptDone re-enables the interrupt after it fired (and after InterruptInitialize). */
void Int_InterruptDone(void *h, uint32_t sysIntr) { (void)h; set_enabled(sysIntr, 1); }
void Int_InterruptDisable(void *h, uint32_t sysIntr) { (void)h; set_enabled(sysIntr, 0); }

/* The event is the system library's (coredll.dll): it is set through that library's EventModify,
   found in the copy of libcoredll.so that the process has loaded. */
static BOOL (*event_modify)(void *, uint32_t);

static int find_coredll(struct dl_phdr_info *info, size_t size, void *data)
{
    (void)size;
    const char *name = info->dlpi_name, *tail = strrchr(name, '/');
    if (strcmp(tail ? tail + 1 : name, "libcoredll.so") == 0) { *(const char **)data = name; return 1; }
    return 0;
}

/* The line of a GPIO changed: an enabled interrupt on the matching edge fires once (it stays off
   until InterruptDone) and sets its event. */
static void gpio_edge(uint16_t number, int level)
{
    uIo io = { number, IO_TYPE_GPIO };
    int trig = io_state(io)->irqtrig;
    if (!(trig == 3 || (trig == 2 && !level) || (trig == 1 && level))) return;
    void *event = NULL;
    pthread_mutex_lock(&intr_lock);
    for (int i = 0; i < MAX_INTR; i++)
        if (intrs[i].sysIntr == 0x100u + number && intrs[i].enabled) { intrs[i].enabled = 0; event = intrs[i].event; }
    pthread_mutex_unlock(&intr_lock);
    if (event == NULL) return;
    if (event_modify == NULL) {
        const char *path = NULL;
        dl_iterate_phdr(find_coredll, &path);
        void *lib = path ? dlopen(path, RTLD_LAZY | RTLD_NOLOAD) : NULL;
        if (lib) event_modify = (BOOL (*)(void *, uint32_t))dlsym(lib, "EventModify");
    }
    if (event_modify) event_modify(event, 3);
}

/* ---- HART modem (AD5700) as wired on the board: its carrier-detect output drives GPIO 94 and its
 * receive line feeds the UART of COM2 (the file COM2 in the working folder, a pseudo-terminal whose
 * other end is the loop). The carrier is up while bytes keep arriving on that UART and drops
 * 20 ms (about two characters at 1200 baud) after the last one. ---- */
#define MODEM_CD_PIN 94
#define MODEM_UART "COM2"
#define MODEM_QUIET_MS 20

static int modem_carrier_pin(uIo io) { return io.number == MODEM_CD_PIN && io.type == IO_TYPE_GPIO; }

static long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000L + ts.tv_nsec / 1000000L;
}

static void *modem_watch(void *arg)
{
    (void)arg;
    int fd = -1, last = 0;
    long changed = 0;
    for (;;) {
        if (fd < 0 && (fd = open(MODEM_UART, O_RDONLY | O_NOCTTY | O_NONBLOCK)) < 0) { usleep(100000); continue; }
        int waiting = 0;
        if (ioctl(fd, FIONREAD, &waiting) != 0) { close(fd); fd = -1; continue; }
        if (waiting > last) {
            changed = now_ms();
            if (!modem_carrier) { modem_carrier = 1; gpio_edge(MODEM_CD_PIN, 1); }
        } else if (modem_carrier && now_ms() - changed >= MODEM_QUIET_MS) {
            modem_carrier = 0;
            gpio_edge(MODEM_CD_PIN, 0);
        }
        last = waiting;
        usleep(2000);
    }
    return NULL;
}

static void modem_thread(void)
{
    pthread_t thread;
    if (pthread_create(&thread, NULL, modem_watch, NULL) == 0) pthread_detach(thread);
}

static void modem_start(void)
{
    static pthread_once_t once = PTHREAD_ONCE_INIT;
    pthread_once(&once, modem_thread);
}

/* ---- I2C ---- */
typedef struct { uint32_t slave, reg; } I2cState;
static uint8_t i2c_mem[128][256];
/* The smart battery (SMBus slave 0x0B) answers one 16-bit word per command. */
#define SMART_BATTERY 0x0B
static uint16_t battery_words[256];

/* A board on mains power: the charger BQ25890 (0x6A) sees an adapter with power good
 * (VBUS_STAT 010, PG), no fault, battery 4.10 V, system 4.20 V; the battery is full at 4100 mV. */
static void board_on_mains(void)
{
    static int done;
    if (done) return;
    done = 1;
    i2c_mem[0x6A][0x0B] = 0x44;
    i2c_mem[0x6A][0x0E] = 0x5A;
    i2c_mem[0x6A][0x0F] = 0x5F;
    battery_words[0x09] = 4100;   /* voltage, mV */
    battery_words[0x0D] = 100;    /* relative state of charge, % */
    battery_words[0x0F] = 3000;   /* remaining capacity, mAh */
    battery_words[0x10] = 3000;   /* full charge capacity, mAh */
    battery_words[0x12] = 0xFFFF; /* average time to empty: not discharging */
    battery_words[0x13] = 0xFFFF; /* average time to full: full */
    battery_words[0x08] = 2982;   /* temperature, 0.1 K (25 C) */
}

void *Imx7I2c_Init(const char *portName) { (void)portName; board_on_mains(); return calloc(1, sizeof(I2cState)); }
BOOL Imx7I2c_Deinit(void *h) { free(h); return 1; }
BOOL Imx7I2c_Open(void *h) { return h != NULL; }
BOOL Imx7I2c_Close(void *h) { return h != NULL; }

BOOL Imx7I2c_SetConfigInt(void *h, const char *name, uint32_t value, int storageType)
{
    (void)storageType;
    I2cState *s = h;
    if (s == NULL || name == NULL) return 0;
    if (strcmp(name, "SlaveAddr") == 0) s->slave = value & 0x7F;
    else if (strcmp(name, "RegisterAddr") == 0) s->reg = value & 0xFF;
    return 1;
}

uint32_t Imx7I2c_Read(void *h, uint8_t *buffer, uint32_t count)
{
    I2cState *s = h;
    if (s == NULL || buffer == NULL) return 0;
    for (uint32_t i = 0; i < count; i++)
        buffer[i] = s->slave == SMART_BATTERY ? (uint8_t)(battery_words[s->reg & 0xFF] >> (8 * (i & 1)))
                                              : i2c_mem[s->slave][(s->reg + i) & 0xFF];
    return count;
}

uint32_t Imx7I2c_Write(void *h, const uint8_t *buffer, uint32_t count)
{
    I2cState *s = h;
    if (s == NULL || buffer == NULL) return 0;
    if (s->slave == SMART_BATTERY) {
        if (count >= 2) battery_words[s->reg & 0xFF] = (uint16_t)(buffer[0] | buffer[1] << 8);
        return count;
    }
    for (uint32_t i = 0; i < count; i++) i2c_mem[s->slave][(s->reg + i) & 0xFF] = buffer[i];
    return count;
}

/* ---- memory mapping: each mapped range is plain memory that keeps what is written (zero at start) ---- */
void *Map_Init(void) { return &handle_token; }
BOOL Map_Deinit(void *h) { return h != NULL; }
void *Map_MapMemory(uint32_t physicalAddress, uint32_t size) { (void)physicalAddress; return calloc(1, size < 4 ? 4 : size); }
BOOL Map_UnMapMemory(void *address) { free(address); return 1; }

uint32_t Map_MemoryRead(void *address, uint32_t width)
{
    if (address == NULL) return 0;
    if (width == 8) return *(uint8_t *)address;
    if (width == 16) return *(uint16_t *)address;
    return *(uint32_t *)address;
}

BOOL Map_MemoryWrite(void *address, uint32_t value, uint32_t width)
{
    if (address == NULL) return 0;
    if (width == 8) *(uint8_t *)address = (uint8_t)value;
    else if (width == 16) *(uint16_t *)address = (uint16_t)value;
    else *(uint32_t *)address = value;
    return 1;
}

/* ---- CPU ADC1: channels 0..3 in millivolts (2.55 V rail, 24 V rail, system power, -2.55 V rail);
 * each rail reads its nominal voltage while its enable line (extended GPIO 55, 79) is high ---- */
static int ext_level(uint16_t number) { uIo io = { number, IO_TYPE_EXT_GPIO }; return Gpio_GetLevel(NULL, io); }

void *Imx7Adc_Init(const char *portName) { (void)portName; return &handle_token; }
BOOL Imx7Adc_Open(void *h) { return h != NULL; }

uint32_t Imx7Adc_Read(void *h, int32_t *buffer, uint32_t count)
{
    int32_t mv[4];
    if (h == NULL || buffer == NULL || count > 4) return 0;
    mv[0] = ext_level(55) ? 2550 : 0;
    mv[1] = ext_level(79) ? 24000 : 0;
    mv[2] = 5000;
    mv[3] = ext_level(55) ? -2550 : 0;
    memcpy(buffer, mv, count * sizeof(int32_t));
    return count;
}

/* ---- SPI1: the electric board's sigma-delta converter, register n selected by the first byte
 * (0x40 | n << 3 reads); its ID answers an initialised chip and its data register reads 0 V
 * (offset binary), written registers keep their value ---- */
static uint32_t adc_registers[8] = { 0, 0, 0, 0x800000u, 0x04u, 0, 0, 0 };

void *Imx7Spi_Init(const char *portName) { (void)portName; return &handle_token; }
BOOL Imx7Spi_Open(void *h) { return h != NULL; }
BOOL Imx7Spi_SetConfigInt(void *h, const char *name, uint32_t value, int storageType)
{
    (void)name; (void)value; (void)storageType;
    return h != NULL;
}

int32_t Imx7Spi_ReadWrite(void *h, uint8_t *rx, const uint8_t *tx, uint32_t count)
{
    uint32_t i, reg, value = 0;
    if (h == NULL || rx == NULL || tx == NULL || count == 0) return 0;
    reg = (tx[0] >> 3) & 7;
    memset(rx, 0, count);
    if (tx[0] & 0x40) {
        value = adc_registers[reg];
        for (i = count - 1; i >= 1; i--, value >>= 8) rx[i] = (uint8_t)value;
    } else {
        for (i = 1; i < count; i++) value = (value << 8) | tx[i];
        adc_registers[reg] = value;
    }
    return (int32_t)count;
}
