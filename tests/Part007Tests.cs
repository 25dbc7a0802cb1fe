using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Norrano.ULightingEffects;
using Norrano.ULightingEffects.Devices;
using Norrano.ULightingEffects.Devices.CorsairV4.Native;
using Norrano.ULightingEffects.Devices.ENE;
using Norrano.ULightingEffects.Devices.NuvoTon.MemoryModule;
using Xunit;
using M = Norrano.ULightingEffects.UleLightingEffectModes;

namespace Tests
{
    // ULE_SMB_MODULES picks the modules the native SMBus stand-in emulates.
    [Collection("EnvironmentVariables")]
    public class Part007Tests : IDisposable
    {
        [DllImport("libulesmb.so")] static extern byte ule_stub_peek(int addr8, int reg);

        // LED controller addresses of the two emulated modules of each kit.
        const int K0 = 0xC0, K1 = 0xC2, E0 = 0xE0, E1 = 0xE2;

        public void Dispose()
        {
            PeripheralDeviceManagement.ReleaseInstance();
            Environment.SetEnvironmentVariable("ULE_SMB_MODULES", null);
            Environment.SetEnvironmentVariable("ULE_MISC_DEVICES", null);
        }

        // Switches the emulated kit (passing through "none" resets its registers), then probes.
        static PeripheralDeviceManagement Detect(string kit, UleMemDeviceVendor vendor = UleMemDeviceVendor.Unknown)
        {
            UseKit(kit);
            return PeripheralDeviceManagement.CreateInstance(vendor, ".");
        }

        static void UseKit(string kit)
        {
            foreach (var k in new[] { "none", kit }) { Environment.SetEnvironmentVariable("ULE_SMB_MODULES", k); ule_stub_peek(0, 0); }
        }

        static byte[] Peek(int addr, params int[] regs) { return regs.Select(r => ule_stub_peek(addr, r)).ToArray(); }

        [Fact]
        public void CreateInstance_DetectsFromSpdAndKeepsItUntilReleased()
        {
            var m = Detect("kingston");
            Assert.True(m.IsSupported);
            Assert.Equal(new object[] { UleMemDeviceVendor.Kingston, UleDeviceTypes.MemoryModule }, new object[] { m.Manufacturer, m.Type });
            Assert.Equal(new byte[] { 2, 1 }, Peek(K0, 0x27, 0x0B));
            Assert.Equal(0, ule_stub_peek(K1, 0x0B));
            Assert.Same(m, Detect("ene"));
            Assert.Equal(UleMemDeviceVendor.Kingston, m.Manufacturer);
            PeripheralDeviceManagement.ReleaseInstance();
            Assert.True(m.IsDisposed);
            var e = Detect("ene");
            Assert.NotSame(m, e);
            Assert.Equal(UleMemDeviceVendor.ENE, e.Manufacturer);
        }

        [Fact]
        public void KingstonOnSkx_TwoModulesOfFourAddressesDetected_FailedSpdCheckWritesNothing()
        {
            UseKit("kingston");
            var m = new PeripheralDeviceManagement();
            m.RAM_MCU_LED_Object("", "", null, UleMcuTypes.Mcu_IT7236, 0, UleMBIdentifyNumber.A_X399, true);
            Assert.Equal(new object[] { true, UleMemDeviceVendor.Kingston }, new object[] { m.IsSupported, m.Manufacturer });
            Assert.Equal(2, ule_stub_peek(K0, 0x27));
            UseKit("kingston");
            Assert.False(new Norrano.ULightingEffects.Devices.Kingston.MemoryModule.KingstonMemoryDevice(null, UleMcuTypes.Mcu_IT7236, 0, false, false).IsSupported);
            Assert.Equal(0, ule_stub_peek(K0, 0x27));
        }

        [Fact]
        public void NoModules_NotSupportedAndCallsRefused()
        {
            var m = Detect("none");
            Assert.False(m.IsSupported);
            int d = -1, l = -1;
            Assert.Equal(new uint[] { 4317, 4317, 4317 }, new[] { m.SetBrightness(5), m.Apply(), m.MemENEGetLedCapability(ref d, ref l) });
        }

        [Fact]
        public void SetLEDEffect_KingstonWritesColourThenDone()
        {
            var m = Detect("kingston");
            Assert.Equal(0u, m.SetLEDEffect(255, 128, 0, 2, (int)M.Still));
            Assert.Equal(new byte[] { 0xFF, 0x80, 0x00, 0x44 }, Peek(K1, 0x31, 0x32, 0x33, 0x08));
        }

        [Fact]
        public void SetLEDEffect2_KingstonWritesModeAndColour_TurnOffEndsDarkWithDone()
        {
            var m = Detect("kingston");
            Assert.Equal(0u, m.SetLEDEffect2((int)M.Breath, 0x12AB34, 2, 5, false));
            Assert.Equal(new byte[] { 3, 0x12, 0xAB, 0x34, 80, 0x44 }, Peek(K0, 0x09, 0x31, 0x32, 0x33, 0x20, 0x08));
            m.TurnOffRamLed();
            Assert.Equal(new byte[] { 0, 0x44, 0, 0x44 }, new[] { ule_stub_peek(K0, 0x20), ule_stub_peek(K0, 0x08), ule_stub_peek(K1, 0x20), ule_stub_peek(K1, 0x08) });
            Assert.Equal(4317u, m.SetBrightness(5));
            Assert.Equal(0, ule_stub_peek(K0, 0x20));
        }

        // Kit, vendor, the first LED controller and its codes for Still and off: the SPD probe runs first, as the host does at start.
        [Theory]
        [InlineData("galax", UleMemDeviceVendor.Galax, 0xE0, 1, 0)]
        [InlineData("patriot", UleMemDeviceVendor.Patriot, 0x70, 7, 100)]
        [InlineData("patriot_uh", UleMemDeviceVendor.Patriot_UH, 0x78, 4, 0)]
        [InlineData("corsair", UleMemDeviceVendor.Corsair, 0xB0, 1, 0)]
        [InlineData("it8295", UleMemDeviceVendor.Use_IT8295, 0xD0, 1, 0)]
        [InlineData("it8232", UleMemDeviceVendor.Use_IT8232, 0xD2, 1, 0)]
        [InlineData("sonix", UleMemDeviceVendor.Sonix, 0x80, 1, 0)]
        public void VendorProbe_FindsItsModuleAndEffectReachesIt(string kit, UleMemDeviceVendor vendor, int controller, byte still, byte off)
        {
            Detect(kit);
            var m = PeripheralDeviceManagement.CreateInstance(vendor, ".");
            Assert.Equal(new object[] { true, vendor }, new object[] { m.IsSupported, m.Manufacturer });
            Assert.Equal(0u, m.SetLEDEffect2((int)M.Still, 0x12AB34, 2, 5, false));
            Assert.Equal(new byte[] { still, 0x12, 0xAB, 0x34 }, Peek(controller, 0x20, 0x21, 0x22, 0x23));
            m.TurnOffRamLed();
            Assert.Equal(off, ule_stub_peek(controller, 0x20));
        }

        [Fact]
        public void SonixRippleEffectReachesModule()
        {
            var m = Detect("sonix", UleMemDeviceVendor.Sonix);
            Assert.Equal(0u, m.SetLEDEffect2((int)M.Seltevia_Mono_Ripple, 0x12AB34, 2, 5, false));
            Assert.Equal(new byte[] { 10, 0x12, 0xAB, 0x34 }, Peek(0x80, 0x20, 0x21, 0x22, 0x23));
        }

        [Fact]
        public void CorsairV2FromServiceProbe_EffectAndTurnOffReachModule()
        {
            var m = new PeripheralDeviceManagement();
            m.RAM_LED_CorsairObject();
            Assert.Equal(0u, m.SetLEDEffect2((int)M.Still, 0x12AB34, 2, 5, false));
            Assert.All(CorsairV4Sdk.LedColors["{dram-1}"], c => Assert.Equal(unchecked((int)0xFF12AB34), c));
            m.TurnOffRamLed();
            Assert.All(CorsairV4Sdk.LedColors["{dram-1}"], c => Assert.Equal(Color.Black.ToArgb(), c));
            m.Dispose();
        }

        [Fact]
        public void NuvotonProbe_FindsModule_StillSendsEachLedColour()
        {
            var m = Detect("nuvoton", UleMemDeviceVendor.NuvoTon);
            Assert.Equal(UleMemDeviceVendor.NuvoTon, m.Manufacturer);
            m.SetLEDEffect2((int)M.Still, 0x112233, 2, 5, false);
            Assert.Equal(Enumerable.Repeat(0x332211, 8), NuvotonNativeMethods.Leds);
        }

        [Fact]
        public void DiskAndAverMedia_FoundUnderSetting_EffectAndTurnOffReachThem()
        {
            Environment.SetEnvironmentVariable("ULE_MISC_DEVICES", "ene-disk,avermedia-card");
            var m = Detect("none");
            m.Disk_LED_Object(UleMcuTypes.Mcu_IT7236, 0, UleMBIdentifyNumber.A_X399);
            Assert.Equal(new object[] { true, UleDiskDeviceVendor.ENE }, new object[] { m.IsSupported, m.Manufacturer4Disk });
            m.SetLEDEffect2((int)M.Breath, 0x12AB34, 2, 5, false);
            Assert.Equal(new byte[] { 2, 0x12, 0xAB, 0x34 }, Peek(0xCC, 0x20, 0x21, 0x22, 0x23));
            m.TurnOffRamLed();
            Assert.Equal(new byte[] { 0, 0, 0 }, Peek(0xCC, 0x20, 0x21, 0x24));
            m.AverMedia_AddonCardObject();
            Assert.True(m.IsSupported);
            m.SetLEDEffect(0x12, 0xAB, 0x34, 2, (int)M.Still);
            Assert.Equal(new byte[] { 1, 0x12, 0xAB, 0x34 }, Peek(0x90, 0x20, 0x21, 0x22, 0x23));
        }

        [Fact]
        public void PhisonDisk_SendsItsOwnModeCode()
        {
            Environment.SetEnvironmentVariable("ULE_MISC_DEVICES", "phison-disk");
            var m = Detect("none");
            m.Disk_LED_Object(UleMcuTypes.Mcu_IT7236, 0, UleMBIdentifyNumber.A_X399);
            m.SetLEDEffect2((int)M.DFlash, 0x12AB34, 2, 5, false);
            Assert.Equal(6, ule_stub_peek(0xCE, 0x20));
        }

        [Fact]
        public void SetBrightness_KingstonWritesScaledLevel_ApplySucceeds()
        {
            var m = Detect("kingston");
            m.SetLEDEffect(255, 128, 0, 2, (int)M.Still);
            Assert.Equal(0u, m.SetBrightness(5));
            Assert.Equal(new byte[] { 60, 60 }, new[] { ule_stub_peek(K0, 0x20), ule_stub_peek(K1, 0x20) });
            Assert.Equal(0u, m.Apply());
        }

        [Fact]
        public void SetLEDEffect_EnePatternReusesLastColourAtBrightness50_TurnOffBlanks()
        {
            var m = Detect("ene", UleMemDeviceVendor.ENE);
            m.SetLEDEffect(0, 0, 255, 3, -1);
            m.SetLEDEffect(-1, -1, -1, 4, (int)M.Still);
            Assert.Equal(new byte[] { 1, 0, 0, 255, 50, 4, 1 }, Peek(E1, 0x20, 0x21, 0x22, 0x23, 0x24, 0x25, 0x2F));
            m.TurnOffRamLed();
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0 }, Peek(E0, 0x20, 0x21, 0x22, 0x23, 0x24));
        }

        [Fact]
        public void MemENESetLedEffect_WritesOneDimmAndSyncsAfterLast()
        {
            var m = Detect("ene", UleMemDeviceVendor.ENE);
            int dimms = 0, leds = 0;
            Assert.Equal(0u, m.MemENEGetLedCapability(ref dimms, ref leds));
            Assert.Equal(new[] { 2, 8 }, new[] { dimms, leds });
            var colors = Enumerable.Range(0, 8).Select(i => Color.FromArgb(10 * i, 20, 30)).ToList();
            Assert.Equal(0u, m.MemENESetLedEffect((int)M.Still, 1, colors, 5, 2));
            Assert.Equal(new byte[] { 1, 70, 20, 30, 5, 2, 1 }, Peek(E1, 0x20, 0x40 + 21, 0x41 + 21, 0x42 + 21, 0x24, 0x25, 0x2F));
            Assert.Equal(new byte[] { 0, 0, 1 }, Peek(E0, 0x20, 0x40 + 21, 0x2F));
        }

        [Fact]
        public void MemENESetLedEffect_ColourCountMustMatchCachedLeds()
        {
            var m = Detect("ene", UleMemDeviceVendor.ENE);
            var colors = new List<Color>(new Color[8]);
            Assert.Equal(4317u, m.MemENESetLedEffect((int)M.Still, 0, colors, 5, 2));
            int dimms = 0, leds = 0;
            m.MemENEGetLedCapability(ref dimms, ref leds);
            Assert.Equal(4317u, m.MemENESetLedEffect((int)M.Breath, 0, colors.Take(7).ToList(), 5, 2));
            Assert.Equal(0, ule_stub_peek(E0, 0x20));
        }

        [Fact]
        public void MiscENESingleDeviceLedEffect_SendsColourBrightnessAndMappedSpeed()
        {
            var m = new PeripheralDeviceManagement();
            m.Miscellaneous_LED_Object();
            Assert.Equal(UleDeviceTypes.PCIeSSDModule, m.Type);
            // A breath loop still running from an earlier effect stops before the device mode is sent.
            Assert.Equal(0u, m.SetLEDEffect2((int)M.Breath, 0x12AB34, 2, 5, false));
            Assert.Equal(0u, m.MiscENESingleDeviceLedEffect(0, (int)M.Still, 0x00FF00, 4, 7, false));
            System.Threading.Thread.Sleep(100);
            Assert.Equal(new[] { 1, 0, 255, 0, -1, 7 }, EneNativeMethods.DeviceState[0]);
        }

        [Fact]
        public void Dispose_EndsCorsairSessionAfterEffect()
        {
            var m = new PeripheralDeviceManagement();
            m.GenericDevs_LED_CorsairObject();
            Assert.Equal(0u, m.SetLEDEffect(0, 0, 255, 2, (int)M.Still));
            Assert.All(CorsairV4Sdk.LedColors["{kbd-1}"], c => Assert.Equal(unchecked((int)0xFF0000FF), c));
            // The breath thread reads the effect colour back as a packed value before it sends any.
            Assert.Equal(0u, m.SetLEDEffect(0x12, 0xAB, 0x34, 2, (int)M.Breath));
            for (int i = 0; i < 100 && CorsairV4Sdk.LedColors["{kbd-1}"][0] == unchecked((int)0xFF0000FF); i++) System.Threading.Thread.Sleep(10);
            Assert.NotEqual(unchecked((int)0xFF0000FF), CorsairV4Sdk.LedColors["{kbd-1}"][0]);
            m.Dispose();
            Assert.False(CorsairV4Sdk.Connected);
            Assert.True(m.IsDisposed);
        }
    }
}
