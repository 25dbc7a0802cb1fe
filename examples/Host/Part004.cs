// Part 004: BIOS sensor variable service over a file standing in for the firmware variable.
using System;
using System.Linq;
using System.Text;
using Norrano.ComputerSystemHardware.BIOS.SensorVariable;

namespace Host
{
    static partial class Program
    {
        static GcSensorVar2Service Bios(string file) { return new GcSensorVar2Service(new BiosSensorManager(new FirmwareVariableStore(file))); }

        static FanZone Zone(string s) { return s == "cpu" ? FanZone.Cpu : FanZone.System; }

        static void PrintFan(FanConfig c)
        {
            Console.WriteLine("Ctrl={0} OffTemp={1} StartTemp={2} FullSpeedTemp={3} StartPwm={4} Slope={5} Stop={6} CurveMode={7} A=({8},{9},{10})",
                c.Ctrl, c.OffTemp, c.StartTemp, c.FullSpeedTemp, c.StartPwm, c.Slope, c.Stop, c.CurveMode, c.CurvePoints[0].StartTemp, c.CurvePoints[0].StartPwm, c.CurvePoints[0].Slope);
        }

        static partial void Register004()
        {
            // bios-write-raw <file> <version> <cpuFans> <sysFans>: writes a fresh block with these header values.
            Commands["bios-write-raw"] = args =>
            {
                var data = new GcSensorSetupData
                {
                    BIOSID = Encoding.ASCII.GetBytes("GCSV2\0\0\0"), Size = SensorVariableLayout.StructSize,
                    Version = ushort.Parse(args[1]), CPUFanNum = byte.Parse(args[2]), SysFanNum = byte.Parse(args[3]),
                    CpuSmrtFanMode = new byte[SensorVariableLayout.CpuSmrtFanModeLength], SysSmrtFanMode = new byte[SensorVariableLayout.SysSmrtFanModeLength],
                };
                Bios(args[0]).WriteRaw(data);
                Console.WriteLine("wrote {0} bytes to {1}", new System.IO.FileInfo(args[0]).Length, args[0]);
                return 0;
            };
            // bios-read-raw <file>: prints the header of the raw block.
            Commands["bios-read-raw"] = args =>
            {
                var d = Bios(args[0]).ReadRaw();
                Console.WriteLine("BIOSID={0} Size=0x{1:X} Version={2} CPUFanNum={3} SysFanNum={4}",
                    Encoding.ASCII.GetString(d.BIOSID).TrimEnd('\0'), d.Size, d.Version, d.CPUFanNum, d.SysFanNum);
                return 0;
            };
            // bios-read-fan <file> <cpu|system> <index>
            Commands["bios-read-fan"] = args =>
            {
                PrintFan(Bios(args[0]).ReadFanConfig(Zone(args[1]), int.Parse(args[2])));
                return 0;
            };
            // bios-write-fan <file> <cpu|system> <index> <offTemp> <startTemp> <fullSpeedTemp> <startPwm>: writes, then reads back.
            Commands["bios-write-fan"] = args =>
            {
                var service = Bios(args[0]);
                var b = args.Skip(3).Select(byte.Parse).ToArray();
                var config = new FanConfig { Ctrl = FanCtrlMode.Manual, OffTemp = b[0], StartTemp = b[1], FullSpeedTemp = b[2], StartPwm = b[3], Slope = 0x0120, CurveMode = CurveMode.Stair };
                config.CurvePoints[0].StartTemp = b[1];
                config.CurvePoints[0].StartPwm = b[3];
                service.WriteFanConfig(Zone(args[1]), int.Parse(args[2]), config);
                PrintFan(service.ReadFanConfig(Zone(args[1]), int.Parse(args[2])));
                return 0;
            };
            // bios-validate <offTemp> <startTemp> <fullSpeedTemp>: prints whether the config passes the SV rules.
            Commands["bios-validate"] = args =>
            {
                var b = args.Select(byte.Parse).ToArray();
                var r = new GcSensorVar2Service().Validate(new FanConfig { OffTemp = b[0], StartTemp = b[1], FullSpeedTemp = b[2] });
                Console.WriteLine(r.IsValid ? "valid" : "invalid: " + string.Join("; ", r.Errors));
                return r.IsValid ? 0 : 2;
            };
        }
    }
}
