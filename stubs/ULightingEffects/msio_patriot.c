/* Stand-in for MSIO64_Patriot.dll, the Patriot DRAM LED SMBus driver (mapped to libmsio_patriot.so in
 * Norrano.ULightingEffects.dll.config): it drives the Patriot LED controllers (id 'P') on the emulated
 * SMBus of ycc_smbus.c (ULE_SMB_MODULES=patriot) and keeps what it is given in their registers:
 * 0x20 pattern, 0x25 interval, 0x21-0x23 RGB of the first Channel_Cnt controllers. */
#include <stdint.h>
extern uint8_t ule_regs[128][256], ule_kind[128];
void ule_setup(void);
static uint8_t *dev(int i) {
    ule_setup();
    for (int a = 0; a < 128; a++)
        if (ule_kind[a] == 2 && ule_regs[a][0xFF] == 'P' && i-- == 0) return ule_regs[a];
    return 0;
}
int InitializeSMB(void *hwnd) { return dev(0) != 0; }
void SetPattern(uint8_t sel, uint8_t interval) { for (int i = 0; dev(i); i++) { dev(i)[0x20] = sel; dev(i)[0x25] = interval; } }
void SetRGB(uint8_t n, uint8_t R, uint8_t G, uint8_t B) {
    for (int i = 0; i < n && dev(i); i++) { uint8_t *r = dev(i); r[0x21] = R; r[0x22] = G; r[0x23] = B; }
}
