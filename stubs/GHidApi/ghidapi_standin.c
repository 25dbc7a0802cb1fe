/* Stand-in for GHidApi.dll, the HID device library that RgbCommon.InvkGHidApi calls, mapped to this
 * library by RgbCommon.dll.config under Mono. It emulates the USB RGB controllers of the board
 * (IT8297/5702/5711/82950, vendor 0x048D, usage page 0xFF89, report id 0xCC) as a report memory:
 * a write stores the 64-byte report under its command byte (byte 1); a read of command 0x60 answers
 * the controller's info report, 0x48 the MSDL switch state last written, 0x3E/0x3F/0x3A/0x3B/0x2F the
 * LED counts found on Gen2 header 0..4, and any other command the report last written under it.
 * The board file named by SMBCTRL_BIOS_FILE (the one the SMBus/BIOS stand-in reads) describes it:
 *   hid.pid=0x8297 (no key: no USB controller), hid.devices=1, hid.fw=0x01000203, hid.chip_id=0x82970100,
 *   hid.product=IT8297-GB, hid.supp=3 (SuppCmdFlag), hid.msdl=0, hid.strip_detect=1 (Gen2 scan supported), hid.gen2.N=<count>,<leds>,<leds>...,
 *   hid.cal=0x00020100 (the strips' calibration word in the info report, R, G, B byte order; the default MCU_8297 uses)
 * GHIDAPI_LOG=<file> appends one line per write: the product id, device number and the report bytes in
 * hex, trailing zeros left out. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { unsigned short feature, input, output; } report_len;
typedef struct { int device; int devNum; } connected_device;

static unsigned pid, devices, fw, chip_id, supp, msdl, strip_detect, cal;
static char product[29];
static unsigned short gen2[5][16];
static unsigned char reports[8][256][64];

static unsigned num(const char *s) { return (unsigned)strtoul(s, NULL, 0); }

static void load(void)
{
    const char *path = getenv("SMBCTRL_BIOS_FILE");
    char line[512];
    FILE *f;
    pid = 0; devices = 1; fw = 0x01000001; chip_id = 0x82970100; supp = 3; msdl = 0; strip_detect = 0; cal = 0x00020100;
    strcpy(product, "IT8297-GB");
    memset(gen2, 0, sizeof gen2);
    memset(reports, 0, sizeof reports);
    if (!path || !(f = fopen(path, "r")))
        return;
    while (fgets(line, sizeof line, f)) {
        char *v = strchr(line, '=');
        if (!v || strncmp(line, "hid.", 4))
            continue;
        *v++ = 0;
        v[strcspn(v, "\r\n")] = 0;
        if (!strcmp(line, "hid.pid")) pid = num(v);
        else if (!strcmp(line, "hid.devices")) devices = num(v) > 8 ? 8 : num(v);
        else if (!strcmp(line, "hid.fw")) fw = num(v);
        else if (!strcmp(line, "hid.chip_id")) chip_id = num(v);
        else if (!strcmp(line, "hid.supp")) supp = num(v);
        else if (!strcmp(line, "hid.msdl")) msdl = num(v);
        else if (!strcmp(line, "hid.strip_detect")) strip_detect = num(v);
        else if (!strcmp(line, "hid.cal")) cal = num(v);
        else if (!strcmp(line, "hid.product")) snprintf(product, sizeof product, "%s", v);
        else if (!strncmp(line, "hid.gen2.", 9) && num(line + 9) < 5) {
            unsigned short *g = gen2[num(line + 9)];
            for (int i = 0; i < 16 && *v; i++) {
                g[i] = (unsigned short)strtoul(v, &v, 0);
                v += strspn(v, ", ");
            }
        }
    }
    fclose(f);
}

static int present(unsigned short vid, unsigned short product_id, unsigned char dev)
{
    return vid == 0x048D && pid != 0 && product_id == pid && dev < devices;
}

int dllexp_ConnectDevice(unsigned short vid, unsigned short product_id, unsigned short usage_page, unsigned short report_id, report_len *lens)
{
    load();
    if (!present(vid, product_id, 0) || usage_page != 0xFF89 || report_id != 0xCC)
        return 0;
    for (unsigned i = 0; i < devices; i++)
        lens[i].feature = lens[i].input = lens[i].output = 64;
    return (int)devices;
}

int dllexp_DisconnectDevice(unsigned short vid, unsigned short product_id, unsigned char dev)
{
    return present(vid, product_id, dev);
}

int dllexp_GetConnectedList(unsigned short vid, unsigned short product_id, connected_device *list)
{
    if (!present(vid, product_id, 0))
        return 0;
    for (unsigned i = 0; i < devices; i++) {
        list[i].device = 1; /* McuOnDevice.USB_BUS */
        list[i].devNum = (int)i;
    }
    return (int)devices;
}

int dllexp_WriteDataToDevice(unsigned short vid, unsigned short product_id, unsigned char dev, const unsigned char *data, unsigned char size)
{
    const char *log = getenv("GHIDAPI_LOG");
    int n = size > 64 ? 64 : size;
    if (!present(vid, product_id, dev) || n < 2 || data[0] != 0xCC)
        return 0;
    memset(reports[dev][data[1]], 0, 64);
    memcpy(reports[dev][data[1]], data, n);
    if (data[1] == 0x48)
        msdl = data[2];
    FILE *f = log && *log ? fopen(log, "a") : NULL;
    if (f) {
        while (n > 2 && data[n - 1] == 0)
            n--;
        fprintf(f, "%04X %u:", product_id, dev);
        for (int i = 0; i < n; i++)
            fprintf(f, " %02X", data[i]);
        fputc('\n', f);
        fclose(f);
    }
    return 1;
}

static void put32(unsigned char *p, unsigned v) { p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24; }

int dllexp_ReadDataFromDevice(unsigned short vid, unsigned short product_id, unsigned char dev, unsigned char *data, unsigned char size)
{
    static const unsigned char gen2_cmd[5] = { 0x3E, 0x3F, 0x3A, 0x3B, 0x2F };
    unsigned char r[64], cmd = data[1];
    if (!present(vid, product_id, dev) || size < 2)
        return 0;
    memcpy(r, reports[dev][cmd], 64);
    r[0] = 0xCC;
    if (cmd == 0x60) {
        memset(r + 1, 0, 63);
        r[1] = 1; r[2] = dev; r[3] = (unsigned char)strip_detect; put32(r + 4, fw); r[11] = (unsigned char)supp;
        memcpy(r + 12, product, strlen(product));
        for (int o = 40; o <= 60; o += o == 52 ? 8 : 4) /* CalStrip3, 0, 1, 2, then 4 after the chip id */
            put32(r + o, cal);
        put32(r + 56, chip_id);
    } else if (cmd == 0x48) {
        r[1] = (unsigned char)msdl;
    }
    for (int s = 0; s < 5; s++)
        if (cmd == gen2_cmd[s]) {
            r[1] = (unsigned char)gen2[s][0]; /* strips found, then the LED count of each */
            for (int i = 1; i < 16; i++) {
                r[2 * i] = (unsigned char)gen2[s][i];
                r[2 * i + 1] = (unsigned char)(gen2[s][i] >> 8);
            }
        }
    memcpy(data, r, size > 64 ? 64 : size);
    return 1;
}
