/*
 * Stand-in for the device's boot library boot.dll (FlashDisk\VALDENOR\boot.dll): the A/B program
 * slots that the bootloader starts from, kept in the JSON file boot.data
 * ({"startup":..., "startupTimeMilliseconds":..., "slotprefix":"boot_", "slots":[{"active":"True",
 * "bootable":"True","successful":"True"}, ...]}). Slot i is named slotprefix + ('a' + i). Only the
 * entry points the updater calls. Without a boot.data it answers as a fresh board: two slots, the
 * first active; SetActiveBootSlot then writes the file.
 */
#include <ctype.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_SLOTS 8

static char data_path[1024];
static char startup[256] = "";
static long startup_ms = 0;
static char prefix[64] = "boot_";
static int nslots = 2;
static int active[MAX_SLOTS] = { 1, 0 };
static int bootable[MAX_SLOTS] = { 1, 1 };
static int successful[MAX_SLOTS] = { 1, 1 };

/* The device path with '/' for '\'; where the name differs only in case (boot.DATA), the file that is there. */
static void host_path(const char *in, char *out, size_t n)
{
    size_t i = 0;
    for (; in[i] && i + 1 < n; i++) out[i] = in[i] == '\\' ? '/' : in[i];
    out[i] = 0;
    FILE *f = fopen(out, "r");
    if (f) { fclose(f); return; }
    char *slash = strrchr(out, '/');
    const char *dir = slash ? out : ".";
    if (slash) *slash = 0;
    DIR *d = opendir(dir);
    if (slash) *slash = '/';
    if (!d) return;
    struct dirent *e;
    while ((e = readdir(d)) != NULL)
        if (strcasecmp(e->d_name, slash ? slash + 1 : out) == 0) {
            snprintf(slash ? slash + 1 : out, n - (slash ? (size_t)(slash + 1 - out) : 0), "%s", e->d_name);
            break;
        }
    closedir(d);
}

/* The string value after "key": from p on; returns where it ends, or NULL. */
static const char *string_value(const char *p, const char *key, char *out, size_t n)
{
    char pat[64];
    snprintf(pat, sizeof pat, "\"%s\"", key);
    p = strstr(p, pat);
    if (!p) return NULL;
    p = strchr(p + strlen(pat), ':');
    if (!p) return NULL;
    while (*++p && isspace((unsigned char)*p)) ;
    if (*p != '"') return NULL;
    size_t i = 0;
    for (p++; *p && *p != '"'; p++) if (i + 1 < n) out[i++] = *p;
    out[i] = 0;
    return p;
}

/* A "True"/"False" value of the object that runs from p to end. */
static int flag(const char *p, const char *end, const char *key)
{
    char v[16];
    const char *at = string_value(p, key, v, sizeof v);
    return at && at < end && strcasecmp(v, "true") == 0;
}

int LoadBootData(const char *bootFile)
{
    char text[8192];
    host_path(bootFile ? bootFile : "boot.data", data_path, sizeof data_path);
    FILE *f = fopen(data_path, "r");
    if (!f) return -1;
    size_t len = fread(text, 1, sizeof text - 1, f);
    fclose(f);
    text[len] = 0;
    string_value(text, "startup", startup, sizeof startup);
    string_value(text, "slotprefix", prefix, sizeof prefix);
    const char *ms = strstr(text, "\"startupTimeMilliseconds\"");
    if (ms && (ms = strchr(ms, ':'))) startup_ms = strtol(ms + 1, NULL, 10);
    const char *p = strstr(text, "\"slots\"");
    int n = 0;
    while (p && n < MAX_SLOTS && (p = strchr(p, '{')) != NULL) {
        const char *end = strchr(p, '}');
        if (!end) break;
        active[n] = flag(p, end, "active");
        bootable[n] = flag(p, end, "bootable");
        successful[n] = flag(p, end, "successful");
        n++;
        p = end + 1;
    }
    if (n > 0) nslots = n;
    return 0;
}

uint32_t GetCurrentSlot(void)
{
    for (int i = 0; i < nslots; i++) if (active[i]) return (uint32_t)i;
    return 0;
}

/* The first slot that is not the running one: the next update goes there. */
uint32_t GetBackupSlot(void)
{
    uint32_t cur = GetCurrentSlot();
    for (int i = 0; i < nslots; i++) if ((uint32_t)i != cur) return (uint32_t)i;
    return cur;
}

int GetSlotName(uint32_t slot, char *slotName, int slotNameLength)
{
    if (slot >= (uint32_t)nslots || !slotName || slotNameLength <= 0) return -1;
    snprintf(slotName, (size_t)slotNameLength, "%s%c", prefix, 'a' + (int)slot);
    return 0;
}

/* Makes the slot the one started next and writes boot.data; 0 on success. */
int SetActiveBootSlot(uint32_t slot)
{
    if (slot >= (uint32_t)nslots) return -1;
    for (int i = 0; i < nslots; i++) active[i] = (uint32_t)i == slot;
    bootable[slot] = 1;
    FILE *f = fopen(data_path[0] ? data_path : "boot.data", "w");
    if (!f) return -1;
    fprintf(f, "{\"startup\":\"%s\",\"startupTimeMilliseconds\":%ld,\"slotprefix\":\"%s\",\"slots\":[", startup, startup_ms, prefix);
    for (int i = 0; i < nslots; i++)
        fprintf(f, "%s{\"active\":\"%s\",\"bootable\":\"%s\",\"successful\":\"%s\"}", i ? "," : "",
                active[i] ? "True" : "False", bootable[i] ? "True" : "False", successful[i] ? "True" : "False");
    fprintf(f, "]}\n");
    fclose(f);
    return 0;
}
