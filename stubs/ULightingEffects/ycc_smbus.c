/* Stand-in for the Ycc IO driver DLLs (YccDrvv3.dll x64 / yccV3.dll x86): gb_outp/gb_inp reach an
 * emulated SMBus host controller (PIIX4 register layout) at IO 0xF000 with memory modules behind it:
 * DDR4 SPD EEPROMs (512 bytes, page select at 0x36/0x37) and RGB LED controllers (256-byte register
 * files; reg 0xFF = controller id, 0xFE = LED count). ULE_SMB_MODULES picks the kit: kingston (default), ene, none.
 * ule_stub_peek lets tests read a controller register back. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
static uint8_t io[32], spd[128][512], regs[128][256], kind[128]; /* kind: 1 spd, 2 led */
static int page, loaded; static char kit[32];
static void dimm(int slot, uint8_t bank, uint8_t id, const char *pn, uint8_t ctl, uint8_t ctlId) {
    uint8_t *s = spd[0x50 + slot]; kind[0x50 + slot] = 1;
    s[2] = 0x0C; s[243] = 0; s[244] = 17; s[320] = bank; s[321] = id;
    memset(s + 329, ' ', 20); memcpy(s + 329, pn, strlen(pn));
    kind[ctl] = 2; regs[ctl][0xFF] = ctlId; regs[ctl][0xFE] = 8;
}
static void setup(void) {
    const char *k = getenv("ULE_SMB_MODULES"); if (!k) k = "kingston";
    if (loaded && strcmp(k, kit) == 0) return;
    loaded = 1; strncpy(kit, k, sizeof kit - 1);
    memset(spd, 0xFF, sizeof spd); memset(regs, 0, sizeof regs); memset(kind, 0, sizeof kind); page = 0;
    if (!strcmp(k, "kingston")) { dimm(0, 0x01, 0x98, "KF436C17BBAK2/16", 0x60, 0x4B); dimm(1, 0x01, 0x98, "KF436C17BBAK2/16", 0x61, 0x4B); }
    else if (!strcmp(k, "ene")) { dimm(0, 0x04, 0xCD, "F4-3600C16-8GTZR", 0x70, 0x45); dimm(1, 0x04, 0xCD, "F4-3600C16-8GTZR", 0x71, 0x45); }
}
static void transact(void) {
    uint8_t a = io[4] >> 1, rd = io[4] & 1, cmd = io[3], proto = (io[2] >> 2) & 7;
    setup();
    if (a == 0x36 || a == 0x37) { page = a - 0x36; io[0] = 0x02; return; }
    if (!kind[a] || (proto != 1 && proto != 2)) { io[0] = 0x04; return; }
    if (kind[a] == 1) { if (rd) io[5] = spd[a][page * 256 + cmd]; }
    else if (rd) io[5] = regs[a][cmd];
    else if (proto == 2 && cmd < 0xFE) regs[a][cmd] = io[5];
    io[0] = 0x02;
}
void gb_outp(uint32_t port, uint8_t v) {
    if (port < 0xF000 || port >= 0xF040) return;
    port &= 0x1F;
    if (port == 0) io[0] &= ~v; else { io[port] = v; if (port == 2 && (v & 0x40)) transact(); }
}
uint8_t gb_inp(uint32_t port) { return (port >= 0xF000 && port < 0xF040) ? io[port & 0x1F] : 0xFF; }
uint8_t ule_stub_peek(int addr8, int reg) { setup(); return regs[(addr8 >> 1) & 0x7F][reg & 0xFF]; }
