/*
 * Stand-in for iphlpapi.dll (IP helper of the device's system), built as libiphlpapi.so.
 * Only the entry points the program calls. Adapters are this machine's own IPv4 interfaces
 * (loopback left out), written in the device's 32-bit record layout; echo requests get no reply
 * (raw ICMP needs privileges this process does not have).
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <netpacket/packet.h>

#define ERROR_BUFFER_OVERFLOW 111
#define ERROR_NO_DATA 232
#define REC 640 /* IP_ADAPTER_INFO on the device */
#define MAX_ADAPTERS 16

struct adapter { char name[64]; uint32_t index; char ip[16], mask[16]; uint8_t mac[8]; int maclen; };

static int list_adapters(struct adapter *out)
{
    struct ifaddrs *all, *a;
    int n = 0;
    if (getifaddrs(&all) != 0) return 0;
    for (a = all; a; a = a->ifa_next) {
        if (!a->ifa_addr || a->ifa_addr->sa_family != AF_INET || (a->ifa_flags & IFF_LOOPBACK) || n == MAX_ADAPTERS) continue;
        struct adapter *d = &out[n++];
        memset(d, 0, sizeof *d);
        snprintf(d->name, sizeof d->name, "%s", a->ifa_name);
        d->index = if_nametoindex(a->ifa_name);
        inet_ntop(AF_INET, &((struct sockaddr_in *)a->ifa_addr)->sin_addr, d->ip, sizeof d->ip);
        if (a->ifa_netmask) inet_ntop(AF_INET, &((struct sockaddr_in *)a->ifa_netmask)->sin_addr, d->mask, sizeof d->mask);
        else strcpy(d->mask, "0.0.0.0");
    }
    for (a = all; a; a = a->ifa_next) {
        if (!a->ifa_addr || a->ifa_addr->sa_family != AF_PACKET) continue;
        struct sockaddr_ll *ll = (struct sockaddr_ll *)a->ifa_addr;
        for (int i = 0; i < n; i++)
            if (strcmp(out[i].name, a->ifa_name) == 0 && ll->sll_halen <= 8) {
                memcpy(out[i].mac, ll->sll_addr, ll->sll_halen);
                out[i].maclen = ll->sll_halen;
            }
    }
    freeifaddrs(all);
    return n;
}

static void put32(uint8_t *p, uint32_t v) { memcpy(p, &v, 4); }

static void put_addr(uint8_t *p, const char *ip, const char *mask)
{
    /* IP_ADDR_STRING: Next (4), IpAddress char[16], IpMask char[16], Context (4) */
    strncpy((char *)p + 4, ip, 15);
    strncpy((char *)p + 20, mask, 15);
}

int32_t GetAdaptersInfo(uint8_t *buf, int32_t *len)
{
    struct adapter ad[MAX_ADAPTERS];
    int n = list_adapters(ad);
    if (n == 0) return ERROR_NO_DATA;
    if (!buf || *len < n * REC) { *len = n * REC; return ERROR_BUFFER_OVERFLOW; }
    memset(buf, 0, n * REC);
    for (int i = 0; i < n; i++) {
        uint8_t *r = buf + i * REC;
        /* Next is a 32-bit pointer on the device: the low half of the next record's address. */
        if (i + 1 < n) put32(r, (uint32_t)(uintptr_t)(r + REC));
        put32(r + 4, ad[i].index);
        strncpy((char *)r + 8, ad[i].name, 259);
        strncpy((char *)r + 268, ad[i].name, 131);
        put32(r + 400, ad[i].maclen);
        memcpy(r + 404, ad[i].mac, 8);
        put32(r + 412, ad[i].index);
        put32(r + 416, 6); /* ethernet */
        put32(r + 420, 0); /* DHCP state unknown here */
        put_addr(r + 428, ad[i].ip, ad[i].mask);
        put_addr(r + 468, "0.0.0.0", "0.0.0.0");
        put_addr(r + 508, "0.0.0.0", "0.0.0.0");
        put_addr(r + 552, "0.0.0.0", "0.0.0.0");
        put_addr(r + 592, "0.0.0.0", "0.0.0.0");
    }
    *len = n * REC;
    return 0;
}


static int icmp_handle;
void *IcmpCreateFile(void) { return &icmp_handle; }
int32_t IcmpCloseHandle(void *h) { return h == &icmp_handle; }
uint32_t IcmpSendEcho(void *h, uint32_t dest, void *data, int16_t size, void *options, void *reply, int32_t replysize, int32_t timeout) { return 0; }
