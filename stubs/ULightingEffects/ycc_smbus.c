/* Stand-in for the Ycc IO driver DLLs (YccDrvv3.dll x64 / yccV3.dll x86): gb_outp/gb_inp reach an
 * emulated SMBus host controller (PIIX4 register layout) at IO 0xF000 with memory modules behind it:
 * DDR4 SPD EEPROMs (512 bytes, page select at 0x36/0x37) and RGB LED controllers (256-byte register
 * files that keep what is written; reg 0xFF = controller id, 0xFE = LED count).
 * ULE_SMB_MODULES picks the kit: kingston (default), ene, galax, patriot, patriot_uh, corsair (V1),
 * it8295, it8232 (the board's controller at 0xD0/0xD2), sonix (reached by sonix_sdk.c), nuvoton
 * (SPD only; its SDK stand-in is in VendorSdks.cs), none.
 * ULE_MISC_DEVICES adds, comma-separated: ene-disk, phison-disk, avermedia-card, avermedia-box.
 * ule_stub_peek reads a controller register back; ule_stub_dump lists what each controller holds. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
uint8_t ule_regs[128][256], ule_kind[128]; /* kind: 1 spd, 2 led */
static uint8_t io[32], spd[128][512];
static int page, loaded; static char kit[128];
static void led(uint8_t ctl, uint8_t ctlId) { ule_kind[ctl] = 2; ule_regs[ctl][0xFF] = ctlId; ule_regs[ctl][0xFE] = 8; }
static void dimm(int slot, uint8_t bank, uint8_t id, const char *pn, uint8_t ctl, uint8_t ctlId) {
    uint8_t *s = spd[0x50 + slot]; ule_kind[0x50 + slot] = 1;
    s[2] = 0x0C; s[243] = 0; s[244] = 17; s[320] = bank; s[321] = id;
    memset(s + 329, ' ', 20); memcpy(s + 329, pn, strlen(pn));
    if (ctl) led(ctl, ctlId);
}
static void kit2(uint8_t bank, uint8_t id, const char *pn, uint8_t ctl, uint8_t ctlId) {
    dimm(0, bank, id, pn, ctl, ctlId); dimm(1, bank, id, pn, ctl ? ctl + 1 : 0, ctlId);
}
void ule_setup(void) {
    const char *k = getenv("ULE_SMB_MODULES"), *m = getenv("ULE_MISC_DEVICES"); char key[128];
    if (!k) k = "kingston";
    snprintf(key, sizeof key, "%s|%s", k, m ? m : "");
    if (loaded && strcmp(key, kit) == 0) return;
    loaded = 1; strcpy(kit, key);
    memset(spd, 0xFF, sizeof spd); memset(ule_regs, 0, sizeof ule_regs); memset(ule_kind, 0, sizeof ule_kind); page = 0;
    if (!strcmp(k, "kingston")) kit2(0x01, 0x98, "KF436C17BBAK2/16", 0x60, 0x4B);
    else if (!strcmp(k, "ene")) kit2(0x04, 0xCD, "F4-3600C16-8GTZR", 0x70, 0x45);
    else if (!strcmp(k, "galax")) kit2(0x08, 0x92, "GLX-D4-3600-8G", 0x70, 0x47);
    else if (!strcmp(k, "patriot")) kit2(0x85, 0x02, "PVV48G360C8", 0x38, 0x50);
    else if (!strcmp(k, "patriot_uh")) kit2(0x7F, 0xFF, "PV-UH-D4-8G", 0x3C, 0x55);
    else if (!strcmp(k, "corsair")) kit2(0x02, 0x9E, "CMK16GX4M2B3200C16", 0x58, 0x43);
    else if (!strcmp(k, "it8295")) { kit2(0x04, 0xCD, "F4-3200C16-8GVKB", 0, 0); led(0x68, 0x95); }
    else if (!strcmp(k, "it8232")) { kit2(0x04, 0xCD, "F4-3200C16-8GVKB", 0, 0); led(0x69, 0x32); }
    else if (!strcmp(k, "sonix")) kit2(0x7F, 0xFF, "SNX-D4-3200-8G", 0x40, 0x53);
    else if (!strcmp(k, "nuvoton")) kit2(0x7F, 0xFF, "NVT-D4-3200-8G", 0, 0);
    if (m && strstr(m, "ene-disk")) led(0x66, 0x44);
    if (m && strstr(m, "phison-disk")) led(0x67, 0x48);
    if (m && strstr(m, "avermedia-card")) led(0x48, 0x41);
    if (m && strstr(m, "avermedia-box")) led(0x49, 0x42);
}
static void transact(void) {
    uint8_t a = io[4] >> 1, rd = io[4] & 1, cmd = io[3], proto = (io[2] >> 2) & 7;
    ule_setup();
    if (a == 0x36 || a == 0x37) { page = a - 0x36; io[0] = 0x02; return; }
    if (!ule_kind[a] || (proto != 1 && proto != 2)) { io[0] = 0x04; return; }
    if (ule_kind[a] == 1) { if (rd) io[5] = spd[a][page * 256 + cmd]; }
    else if (rd) io[5] = ule_regs[a][cmd];
    else if (proto == 2 && cmd < 0xFE) ule_regs[a][cmd] = io[5];
    io[0] = 0x02;
}
void gb_outp(uint32_t port, uint8_t v) {
    if (port < 0xF000 || port >= 0xF040) return;
    port &= 0x1F;
    if (port == 0) io[0] &= ~v; else { io[port] = v; if (port == 2 && (v & 0x40)) transact(); }
}
uint8_t gb_inp(uint32_t port) { return (port >= 0xF000 && port < 0xF040) ? io[port & 0x1F] : 0xFF; }
uint8_t ule_stub_peek(int addr8, int reg) { ule_setup(); return ule_regs[(addr8 >> 1) & 0x7F][reg & 0xFF]; }
/* The i-th LED controller whose id byte (0xFF) is id, or 0: the drivers' stand-ins find their modules with it. */
uint8_t *ule_led(uint8_t id, uint32_t i) {
    ule_setup();
    for (int a = 0; a < 128; a++)
        if (ule_kind[a] == 2 && ule_regs[a][0xFF] == id && i-- == 0) return ule_regs[a];
    return 0;
}
/* Writes "C0[08=44 09=03 ...] C2[...]": each LED controller that was written to (8-bit address),
 * with its non-zero registers. */
int ule_stub_dump(char *buf, int len) {
    static const uint8_t zero[0xFE]; int n = 0; ule_setup(); buf[0] = 0;
    for (int a = 0; a < 128; a++) {
        if (ule_kind[a] != 2 || !memcmp(ule_regs[a], zero, 0xFE)) continue;
        n += snprintf(buf + n, len > n ? len - n : 0, "%s%02X[", n ? " " : "", a << 1);
        for (int r = 0, f = 1; r < 0xFE; r++)
            if (ule_regs[a][r]) { n += snprintf(buf + n, len > n ? len - n : 0, "%s%02X=%02X", f ? "" : " ", r, ule_regs[a][r]); f = 0; }
        n += snprintf(buf + n, len > n ? len - n : 0, "]");
    }
    return n;
}
