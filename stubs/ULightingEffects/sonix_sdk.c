/* Stand-in for SONiXDDRCustomizeSDK.dll, the SONiX DRAM LED library (mapped to libulesmb.so in
 * Norrano.ULightingEffects.dll.config): it finds the SONiX LED controllers (id 'S') on the emulated
 * SMBus of ycc_smbus.c (ULE_SMB_MODULES=sonix) and keeps each setting in the controller's registers:
 * 0x20 mode, 0x21-0x23 RGB, 0x24 brightness, 0x25 speed, 0x26 direction, 0x2F applied. */
#include <stdint.h>
uint8_t *ule_led(uint8_t id, uint32_t i);
void ule_setup(void);
static uint8_t *dev(uint32_t i) { return ule_led('S', i); }
uint32_t Initialize(void) { ule_setup(); return 0; }
uint32_t SearchDevice(void) { uint32_t n = 0; while (dev(n)) n++; return n; }
int SetEffectMode(uint32_t i, uint8_t m) { uint8_t *r = dev(i); if (r) r[0x20] = m; return r != 0; }
int SetEffectBrightness(uint32_t i, uint8_t b) { uint8_t *r = dev(i); if (r) r[0x24] = b; return r != 0; }
int SetEffectAllLEDRGB(uint32_t i, uint8_t R, uint8_t G, uint8_t B) {
    uint8_t *r = dev(i); if (r) { r[0x21] = R; r[0x22] = G; r[0x23] = B; } return r != 0;
}
int SetCurrentEffectSettings(uint32_t i, uint8_t m, uint8_t s, uint8_t d, uint8_t b, uint8_t R, uint8_t G, uint8_t B) {
    uint8_t *r = dev(i); if (r) { r[0x20] = m; r[0x25] = s; r[0x26] = d; r[0x24] = b; } return SetEffectAllLEDRGB(i, R, G, B);
}
int GetCurrentEffectMode(uint32_t i, uint8_t *m) { uint8_t *r = dev(i); if (r) *m = r[0x20]; return r != 0; }
int GetCurrentEffectBrightness(uint32_t i, uint8_t *b) { uint8_t *r = dev(i); if (r) *b = r[0x24]; return r != 0; }
int ApplySettings(uint32_t i) { uint8_t *r = dev(i); if (r) r[0x2F] = 1; return r != 0; }
