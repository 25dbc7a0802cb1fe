/* Stand-in for MSIO64_UH.dll, the Patriot UH DRAM LED SMBus driver (mapped to libmsio_uh.so in
 * Norrano.ULightingEffects.dll.config): CheckSPD counts the UH LED controllers (id 'U') on the emulated
 * SMBus of ycc_smbus.c (ULE_SMB_MODULES=patriot_uh), and SetGAEffect keeps its mode (0x20), colour
 * (0x21-0x23), maximum brightness (0x24) and first time (0x25) in each of them. */
#include <stdint.h>
uint8_t *ule_led(uint8_t id, uint32_t i);
void ule_setup(void);
static uint8_t *dev(uint32_t i) { return ule_led('U', i); }
int InitializeSMB(void *hwnd) { ule_setup(); return 1; }
uint8_t CheckSPD(void) { uint8_t n = 0; while (dev(n)) n++; return n; }
void SetGAEffect(uint8_t reserve0, uint8_t mode, uint8_t maxBright, uint8_t minBright, uint32_t color,
                 uint16_t time0, uint16_t time1, uint16_t time2, uint8_t ctrl0, uint8_t ctrl1) {
    for (int i = 0; dev(i); i++) {
        uint8_t *r = dev(i);
        r[0x20] = mode; r[0x21] = color >> 16; r[0x22] = color >> 8; r[0x23] = color; r[0x24] = maxBright; r[0x25] = time0;
    }
}
