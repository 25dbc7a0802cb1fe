// Part 007: PeripheralDeviceManagement over the emulated SMBus (ULE_SMB_MODULES picks the memory kit,
// ULE_MISC_DEVICES adds disks and AverMedia devices); each step prints what the stand-ins then hold.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Norrano.ULightingEffects;
using Norrano.ULightingEffects.Devices;
using Norrano.ULightingEffects.Devices.CorsairDCS.Native;
using Norrano.ULightingEffects.Devices.CorsairV4.Native;
using Norrano.ULightingEffects.Devices.ENE;
using Norrano.ULightingEffects.Devices.NuvoTon.MemoryModule;

namespace Host
{
    static partial class Program
    {
        [DllImport("libulesmb.so")] static extern int ule_stub_dump(StringBuilder buf, int len);

        // The Nuvoton library's last effect, the DCS modules' first LEDs, or each controller on the emulated SMBus.
        static string Held(UleMemDeviceVendor vendor)
        {
            if (vendor == UleMemDeviceVendor.NuvoTon) return NuvotonNativeMethods.State;
            var c = CDCSNativeMethods.LedState;
            if (vendor == UleMemDeviceVendor.CorsairV2) return $"dram1 {c[0, 0].r:X2}{c[0, 0].g:X2}{c[0, 0].b:X2} dram2 {c[1, 0].r:X2}{c[1, 0].g:X2}{c[1, 0].b:X2}";
            var sb = new StringBuilder(8192);
            ule_stub_dump(sb, sb.Capacity);
            return sb.ToString();
        }

        // One effect (pattern, colour, speed 2, brightness 5), then off, each followed by what the stand-ins hold.
        static void EffectAndOff(string name, PeripheralDeviceManagement m, int pattern, int rgb)
        {
            Console.WriteLine($"{name} supported={m.IsSupported}");
            if (!m.IsSupported) return;
            Console.WriteLine($"  SetLEDEffect2={m.SetLEDEffect2(pattern, rgb, 2, 5, false)} -> {Held(m.Manufacturer)}");
            m.TurnOffRamLed();
            Console.WriteLine("  TurnOffRamLed -> " + Held(m.Manufacturer));
        }

        static partial void Register007()
        {
            // ule-led [vendor] [pattern] [rrggbb]: detect from SPD as the host does at start, then probe the named
            // vendor (Patriot and Patriot UH reuse the module the SPD probe found); effect, brightness, off.
            Commands["ule-led"] = args =>
            {
                var m = PeripheralDeviceManagement.CreateInstance(".");
                if (args.Length > 0 && Enum.TryParse(args[0], true, out UleMemDeviceVendor v)) m = PeripheralDeviceManagement.CreateInstance(v, ".");
                Console.WriteLine($"supported={m.IsSupported} vendor={m.Manufacturer} name={m.szManufacturer} type={m.Type}");
                int pattern = args.Length > 1 ? int.Parse(args[1]) : (int)UleLightingEffectModes.Still;
                int rgb = args.Length > 2 ? Convert.ToInt32(args[2], 16) : 0xFF8000;
                Console.WriteLine($"SetLEDEffect2={m.SetLEDEffect2(pattern, rgb, 2, 5, false)} -> {Held(m.Manufacturer)}");
                Console.WriteLine("SetBrightness=" + m.SetBrightness(5) + " Apply=" + m.Apply());
                int dimms = 0, leds = 0;
                if (m.MemENEGetLedCapability(ref dimms, ref leds) == 0 && dimms > 0)
                {
                    var colors = new List<Color>(new Color[leds]).ConvertAll(c => Color.FromArgb(rgb));
                    // One call per DIMM, the last one last: it synchronises them all.
                    for (int d = 0; d < dimms; d++)
                        Console.WriteLine($"MemENESetLedEffect({d})=" + m.MemENESetLedEffect((int)UleLightingEffectModes.Still, d, colors, 5, 2));
                    Console.WriteLine($"ENE dimms={dimms} leds={leds} -> {Held(m.Manufacturer)}");
                }
                m.TurnOffRamLed();
                Console.WriteLine("TurnOffRamLed -> " + Held(m.Manufacturer));
                PeripheralDeviceManagement.ReleaseInstance();
                return 0;
            };
            // ule-misc [pattern] [rrggbb]: ENE PCIe SSD, Corsair generic devices, disks and AverMedia, one effect each.
            Commands["ule-misc"] = args =>
            {
                int pattern = args.Length > 0 ? int.Parse(args[0]) : (int)UleLightingEffectModes.Still;
                int rgb = args.Length > 1 ? Convert.ToInt32(args[1], 16) : 0x00FF00;
                var m = new PeripheralDeviceManagement();
                m.Miscellaneous_LED_Object();
                Console.WriteLine($"ENE SSD supported={m.IsSupported} single={m.MiscENESingleDeviceLedEffect(0, pattern, rgb, 2, 5, false)} -> [{string.Join(",", EneNativeMethods.DeviceState[0])}]");
                m.TurnOffRamLed();
                Console.WriteLine($"  TurnOffRamLed -> [{string.Join(",", EneNativeMethods.DeviceState[0])}]");
                m.GenericDevs_LED_CorsairObject();
                Console.WriteLine($"corsair supported={m.IsSupported} set={m.SetLEDEffect(rgb >> 16 & 255, rgb >> 8 & 255, rgb & 255, 2, pattern)}");
                System.Threading.Thread.Sleep(100); // a running effect's thread sends its first colour
                foreach (var d in CorsairV4Sdk.LedColors) Console.WriteLine($"  {d.Key}: {d.Value.Length} LEDs {d.Value[0]:X8}");
                m.Disk_LED_Object(UleMcuTypes.Mcu_IT7236, 0, UleMBIdentifyNumber.A_X399);
                EffectAndOff("disk " + m.Manufacturer4Disk, m, pattern, rgb);
                m.AverMedia_AddonCardObject();
                EffectAndOff("avermedia card", m, pattern, rgb);
                m.AverMedia_VideoCaptureBoxObject();
                EffectAndOff("avermedia box", m, pattern, rgb);
                m.Dispose();
                return 0;
            };
        }
    }
}
