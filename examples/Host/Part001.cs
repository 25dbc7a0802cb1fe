// Part 001: the motherboard RGB device as the host drives it. The board is the one that the SMBus/BIOS
// stand-in describes (env SMBCTRL_BIOS_FILE, e.g. bin/boards/it8297.bios); its USB controller is the
// HID stand-in behind GHidApi.dll.
using System;
using System.IO;
using System.Linq;
using RgbMotherboard;

namespace Host
{
    static partial class Program
    {
        static uint Hex(string s) { return Convert.ToUInt32(s.StartsWith("0x") ? s.Substring(2) : s, 16); }

        // The stand-ins' logs: what the USB controllers, the SMBus/BIOS and the IT86xx library received.
        static readonly string[] RgbLogs = { "GHIDAPI_LOG", "SMBCTRL_LOG", "LEDIOCONTROL_LOG" };
        static string[] RgbLog(string v)
        {
            string f = Environment.GetEnvironmentVariable(v);
            return f != null && File.Exists(f) ? File.ReadAllLines(f) : new string[0];
        }
        static int[] RgbLogMark() { return RgbLogs.Select(v => RgbLog(v).Length).ToArray(); }
        static int PrintRgbLog(int[] mark)
        {
            int n = 0;
            for (int i = 0; i < RgbLogs.Length; i++)
                foreach (string l in RgbLog(RgbLogs[i]).Skip(mark[i])) { Console.WriteLine("  {0}: {1}", RgbLogs[i], l); n++; }
            return n;
        }

        static partial void Register001()
        {
            // rgb-info [QueryInfo option, 1 the zone descriptions]: detects the controller and reports it.
            Commands["rgb-info"] = args =>
            {
                var rgb = new RGB_Motherboard();
                rgb.QueryInfo(args.Length > 0 ? int.Parse(args[0]) : 1);
                rgb.GetPinConfiguration(out int pin);
                Console.WriteLine("DevId={0} Name={1} MbId={2} McuType={3} LedId=0x{4:X8} LedId64=0x{5:X16} Pin={6} Zones={7}",
                    rgb.DevId, rgb.DeviceName, rgb.GetMbId(), rgb.GetMcuType(), rgb.GetLedId(), rgb.GetLedId64(), pin, rgb.sInfo);
                Console.WriteLine("Layout={0}", rgb.GetLedLayoutInfo());
                // As the host does when an IT8297 arrives on the USB bus: its device list is handed in.
                var lens = new RgbCommon.HID_ReportByteLengt[8];
                int n = RgbCommon.InvkGHidApi.ConnectDevice(0x048D, 0x8297, 0xFF89, 0xCC, lens);
                var devs = new RgbCommon.Connected_Devices[Math.Max(n, 0)];
                if (n > 0) RgbCommon.InvkGHidApi.GetConnectedList(0x048D, 0x8297, devs);
                rgb.CheckMcuOnLine(0x8297, devs, lens);
                Console.WriteLine("IT8297 on USB: {0}, DevId={1}", n, rgb.DevId);
                rgb.Free();
                return rgb.DevId == 0 && rgb.GetMcuType() == 0 ? 1 : 0;
            };
            // rgb-color <rrggbb>: all LEDs one colour.
            Commands["rgb-color"] = args =>
            {
                var rgb = new RGB_Motherboard();
                int r = rgb.SetAllLedColor(Hex(args[0]));
                Console.WriteLine("SetAllLedColor={0}", r);
                return r;
            };
            // rgb-zone <zone> <pattern> <rrggbb> <brightness 1-10> <speed 1-10> [seconds]: one zone's effect, then the settings are
            // applied (Apply(3)); scenes (Args2_PMode, on IT86xx boards Pat_Scenes) run for [seconds] (default 5), and the steps
            // the controllers received are printed.
            Commands["rgb-zone"] = args =>
            {
                var rgb = new RGB_Motherboard();
                int r = rgb.SetZoneEffect(int.Parse(args[0]), int.Parse(args[1]), (int)Hex(args[2]), int.Parse(args[3]), int.Parse(args[4]));
                rgb.sInfo = rgb.GetLedSetting();
                int[] mark = RgbLogMark();
                int a = rgb.Apply(3);
                Console.WriteLine("SetZoneEffect={0} Apply={1} Setting={2}", r, a, rgb.GetLedSetting());
                var pattern = (RgbCommon.PatternType)int.Parse(args[1]);
                if (pattern == RgbCommon.PatternType.Args2_PMode || pattern == RgbCommon.PatternType.Pat_Scenes)
                {
                    System.Threading.Thread.Sleep(1000 * (args.Length > 5 ? int.Parse(args[5]) : 5));
                    Console.WriteLine("scene steps received:");
                    PrintRgbLog(mark);
                }
                return r | a;
            };
            // rgb-easy <json LEDParam>: one effect on every zone.
            Commands["rgb-easy"] = args =>
            {
                var rgb = new RGB_Motherboard();
                uint r = rgb.EasySetRGB(args[0]);
                Console.WriteLine("EasySetRGB={0}", r);
                return (int)r;
            };
            // rgb-correct <strip 0-7> <seen colour step1> <step2> <step3>: colour correction of one strip.
            Commands["rgb-correct"] = args =>
            {
                var rgb = new RGB_Motherboard();
                int p = rgb.PrepareCorrection((RGBFI.StripLight)int.Parse(args[0]));
                if (p != 0)
                {
                    Console.WriteLine("Prepare={0}: this board can't correct strip {1}", p, args[0]);
                    return 1;
                }
                Action[] steps = { rgb.CorrectionStep1, rgb.CorrectionStep2, rgb.CorrectionStep3 };
                int[] see = new int[3];
                for (int k = 0; k < 3; k++)
                {
                    steps[k]();
                    if ((see[k] = rgb.WhatColorSee(k + 1, int.Parse(args[k + 1]))) == 0) continue;
                    Console.WriteLine("WhatColorSee({0}, {1})={2}: answer refused, the correction is not saved", k + 1, args[k + 1], see[k]);
                    return 1;
                }
                int d = rgb.CorrectionDone();
                int[] seq = new int[6];
                int g = rgb.GetRGBSequence(ref seq);
                int w = rgb.WhiteLightSwitch(false);
                Console.WriteLine("Prepare={0} See={1} Done={2} Sequence={3} ({4}) White={5}", p, string.Join(",", see), d, string.Join(",", seq), g, w);
                return d == 1 ? 0 : 1; // CorrectionDone answers 1 when a controller took the correction
            };
            // rgb-strip <strip mask: 1 strip 0, 2 strip 1> <leds> <rrggbb>: digital strip under direct control, and the Gen2 state
            // of that header (scanned by Apply(21) or Apply(22)).
            Commands["rgb-strip"] = args =>
            {
                var rgb = new RGB_Motherboard();
                int strip = int.Parse(args[0]), leds = int.Parse(args[1]);
                uint c = Hex(args[2]);
                int i = rgb.InitStrip(strip, leds);
                int d = rgb.DirectControlStart(strip);
                rgb.UpdatePattern(strip, Enumerable.Range(0, leds * 3).Select(k => (byte)(c >> (16 - 8 * (k % 3)))).ToArray());
                System.Threading.Thread.Sleep(200); // the strip's sender writes a frame every 60 ms
                int g = rgb.SupportGen2ARGB(), scan = g == 1 ? rgb.Apply(20 + strip) : -1; // Apply(21)/(22) scans the Gen2 strips on header 0/1
                Console.WriteLine("InitStrip={0} DirectControlStart={1} Gen2Strip={2} Gen2ARGB={3} Scan={4} ScanComplete={5} ScanState={6}",
                    i, d, rgb.Gen2StripSupported(), g, scan, rgb.Gen2ARGBScanComplete(), rgb.GetGen2ScanState());
                Console.WriteLine("DStripCfg={0} PhInfo={1}", rgb.GetDStripCfg(), rgb.GetDStripPhInfo(strip - 1));
                return i;
            };
            // rgb-apply <option>[,option...] <input> [seconds]: Apply options in turn, each with the input in sInfo (option 1: the
            // zones' colours, rrggbb,rrggbb,..., into RGBs; 8 and 9: the ARGB 2.0 effect setting of header 0 or 1, written where
            // the host's editor keeps it); after [seconds] (default 0) it prints sInfo and what the controllers received.
            Commands["rgb-apply"] = args =>
            {
                var rgb = new RGB_Motherboard();
                string input = args.Length > 1 ? args[1] : "";
                int a = 0;
                int[] mark = RgbLogMark();
                foreach (int option in args[0].Split(',').Select(int.Parse))
                {
                    if (option == 1)
                    {
                        string[] c = input.Split(',');
                        for (int i = 0; i < rgb.RGBs.Count && i < c.Length; i++)
                        {
                            uint v = Hex(c[i]);
                            rgb.RGBs[i].R = (byte)(v >> 16); rgb.RGBs[i].G = (byte)(v >> 8); rgb.RGBs[i].B = (byte)v;
                        }
                    }
                    else if ((option == 8 || option == 9) && input != "")
                        File.WriteAllText(Path.Combine(Path.GetTempPath(), "ArgbG2Header" + (option - 8) + "Setting.json"), input);
                    else rgb.sInfo = input;
                    a = rgb.Apply(option);
                    Console.WriteLine("Apply({0})={1} sInfo={2}", option, a, rgb.sInfo);
                    if (a != 0) break;
                }
                System.Threading.Thread.Sleep(1000 * (args.Length > 2 ? int.Parse(args[2]) : 0));
                Console.WriteLine("received: {0} line(s)", PrintRgbLog(mark));
                return a;
            };
            // rgb-save <power state 0|1>: the LED power state to the BIOS (Apply(101)), then the settings saved in the
            // controller and in usdata2.xml (SaveSetting(3)); reports the power-state options.
            Commands["rgb-save"] = args =>
            {
                var rgb = new RGB_Motherboard();
                rgb.save_led_parameters(1);
                rgb.sInfo = args[0];
                int a = rgb.Apply(101);
                rgb.SaveSetting(3);
                Console.WriteLine("Apply={0} PwrState={1} SuspOpt={2} Setting={3}", a, rgb.GetPwrStateSettingVal(), rgb.GetLedSuspOptItem(), rgb.GetLedSetting());
                rgb.Free();
                return 0;
            };
        }
    }
}
