// Part 007: PeripheralDeviceManagement over the emulated SMBus (ULE_SMB_MODULES=kingston|ene|none).
using System;
using System.Collections.Generic;
using System.Drawing;
using Norrano.ULightingEffects;
using Norrano.ULightingEffects.Devices;

namespace Host
{
    static partial class Program
    {
        static partial void Register007()
        {
            // ule-led [vendor] [pattern] [rrggbb]: detect (SPD/MCU probe, or the named vendor), set an effect, turn off.
            Commands["ule-led"] = args =>
            {
                var m = args.Length > 0 && Enum.TryParse(args[0], true, out UleMemDeviceVendor v)
                    ? PeripheralDeviceManagement.CreateInstance(v, ".") : PeripheralDeviceManagement.CreateInstance(".");
                Console.WriteLine($"supported={m.IsSupported} vendor={m.Manufacturer} name={m.szManufacturer} type={m.Type}");
                int pattern = args.Length > 1 ? int.Parse(args[1]) : (int)UleLightingEffectModes.Still;
                int rgb = args.Length > 2 ? Convert.ToInt32(args[2], 16) : 0xFF8000;
                Console.WriteLine("SetLEDEffect=" + m.SetLEDEffect(rgb >> 16 & 255, rgb >> 8 & 255, rgb & 255, 2, pattern));
                Console.WriteLine("SetBrightness=" + m.SetBrightness(5) + " Apply=" + m.Apply());
                int dimms = 0, leds = 0;
                if (m.MemENEGetLedCapability(ref dimms, ref leds) == 0)
                    Console.WriteLine($"ENE dimms={dimms} leds={leds} MemENESetLedEffect=" +
                        m.MemENESetLedEffect((int)UleLightingEffectModes.Still, dimms - 1, new List<Color>(new Color[leds]).ConvertAll(c => Color.FromArgb(rgb)), 5, 2));
                m.TurnOffRamLed();
                PeripheralDeviceManagement.ReleaseInstance();
                return 0;
            };
            // ule-misc: ENE PCIe SSD, Corsair generic devices, disks and AverMedia probes with one effect each.
            Commands["ule-misc"] = args =>
            {
                var m = new PeripheralDeviceManagement();
                m.Miscellaneous_LED_Object();
                Console.WriteLine($"misc supported={m.IsSupported} type={m.Type} single=" + m.MiscENESingleDeviceLedEffect(0, (int)UleLightingEffectModes.Still, 0x00FF00, 2, 5, false));
                m.GenericDevs_LED_CorsairObject();
                Console.WriteLine($"corsair supported={m.IsSupported} type={m.Type} set=" + m.SetLEDEffect(0, 0, 255, 2, (int)UleLightingEffectModes.Still));
                m.Disk_LED_Object(UleMcuTypes.Mcu_IT7236, 0, UleMBIdentifyNumber.A_X399);
                Console.WriteLine($"disk supported={m.IsSupported}");
                m.AverMedia_AddonCardObject(); bool card = m.IsSupported;
                m.AverMedia_VideoCaptureBoxObject();
                Console.WriteLine($"avermedia card={card} box={m.IsSupported}");
                m.Dispose();
                return 0;
            };
        }
    }
}
