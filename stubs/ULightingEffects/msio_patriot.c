/* Stand-in for MSIO64_Patriot.dll, the Patriot DRAM LED SMBus driver (mapped to libmsio_patriot.so in
 * Norrano.ULightingEffects.dll.config): it drives the Patriot LED controllers (id 'P') on the emulated
 * SMBus of ycc_smbus.c (ULE_SMB_MODULES=patriot) and keeps what it is given in their registers:
 * 0x20 pattern, 0x25 interval, 0x21-0x23 RGB of the first Channel_Cnt controllers. */
#include <stdint.h>
uint8_t *ule_led(uint8_t id, uint32_t i);
static uint8_t *dev(uint32_t i) { return ule_led('P', i); }
int InitializeSMB(void *hwnd) { return dev(0) != 0; }
void SetPattern(uint8_t sel, uint8_t interval) { for (int i = 0; dev(i); i++) { dev(i)[0x20] = sel; dev(i)[0x25] = interval; } }
void SetRGB(uint8_t n, uint8_t R, uint8_t G, uint8_t B) {
    for (int i = 0; i < n && dev(i); i++) { uint8_t *r = dev(i); r[0x21] = R; r[0x22] = G; r[0x23] = B; }
}
