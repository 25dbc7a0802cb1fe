// Part 003: EZTune fan jobs that need no WPF: auto fan stop settings, curve-to-auto-stop conversion,
// default fan levels by processor, overclock-warning texts.
using System;
using System.Collections.Generic;
using MB.CPNT.EZTune.Fan;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;

namespace Host
{
    static partial class Program
    {
        static SmartFanDataPointConfig Curve003(string title, double firstX, int delta) => new SmartFanDataPointConfig
        {
            Title = title, Mode = FanConfigMode.DutyCycle, TemperatureInputSelection = 1,
            ModeSettings = { new SmartFanDataPointSet { Mode = FanConfigMode.DutyCycle, DeltaTemperature = delta, DataPoints = { new DataPoint(firstX, 0), new DataPoint(70, 100) } } }
        };

        static void Print003(IEnumerable<AutoFanStopConfig> list)
        {
            foreach (var c in list) Console.WriteLine("{0} idx={1} enabled={2} input={3} min={4} debounce={5}", c.Title, c.Index, c.IsEnabled, c.TemperatureInputConfig.Index, c.TemperatureInputConfig.MinimumValue, c.TemperatureInputConfig.DebounceValue);
        }

        static partial void Register003()
        {
            // fan-convert [firstX...]: one fan curve per value; prints the auto-stop settings made from them.
            Commands["fan-convert"] = args =>
            {
                var curves = new List<SmartFanDataPointConfig>();
                for (int i = 0; i < Math.Max(args.Length, 1); i++) curves.Add(Curve003("FAN" + i, args.Length > 0 ? double.Parse(args[i]) : 45.8, 3 + i));
                var result = new List<AutoFanStopConfig>();
                FanDataConverter.ToAutoFanStopConfig(curves, ref result);
                Print003(result);
                return 0;
            };
            // fan-autostop [title on|off min]: the emulated service holds CPU_FAN and SYS_FAN1; writes a change, prints before/after.
            Commands["fan-autostop"] = args =>
            {
                var fans = new List<AutoFanStopConfig>();
                FanDataConverter.ToAutoFanStopConfig(new List<SmartFanDataPointConfig> { Curve003("CPU_FAN", 0, 3), Curve003("SYS_FAN1", 40, 2) }, ref fans);
                AutoFanStopService.Fans = fans;
                var wrapper = new FanAutoStopWrapper();
                Console.WriteLine("supported={0}", wrapper.IsSupported); Print003(wrapper.Configures);
                if (args.Length > 1 && args[1] != "on" && args[1] != "off") { Console.WriteLine("usage: fan-autostop [title on|off min]"); return 1; }
                var changed = wrapper.Configures.ConvertAll(c => (AutoFanStopConfig)c.Clone());
                var title = args.Length > 0 ? args[0] : "CPU_FAN";
                var target = changed.Find(c => c.Title == title);
                if (target == null) { Console.WriteLine("unknown fan title {0}", title); return 1; }
                target.IsEnabled = args.Length < 2 || args[1] == "on"; target.TemperatureInputConfig.MinimumValue = args.Length > 2 ? int.Parse(args[2]) : 35;
                Console.WriteLine("write={0} service writes={1}", wrapper.Write(changed), AutoFanStopService.Writes.Count);
                wrapper.Refresh(); Print003(wrapper.Configures);
                return 0;
            };
            // fan-import [shown titles] [imported titles] (comma-separated): merges imported curves (first point 50, input 0)
            // into the shown ones (first point 40, inputs 1, 2, ...) by title; prints the result.
            Commands["fan-import"] = args =>
            {
                var shown = new List<SmartFanDataPointConfig>(); var imported = new List<SmartFanDataPointConfig>(); var merged = new List<SmartFanDataPointConfig>();
                foreach (var t in (args.Length > 0 ? args[0] : "CPU_FAN,SYS_FAN1").Split(',')) { var c = Curve003(t, 40, 2); c.TemperatureInputSelection = shown.Count + 1; shown.Add(c); }
                foreach (var t in (args.Length > 1 ? args[1] : "CPU_FAN").Split(',')) { var c = Curve003(t, 50, 4); c.TemperatureInputSelection = 0; imported.Add(c); }
                FanDataConverter.CopyTo4ImportFromFile(shown, imported, ref merged);
                foreach (var c in merged) Console.WriteLine("{0} imported-at={1} input={2} first={3}", c.Title, FanDataConverter.IndexOf(c.Title, imported), c.TemperatureInputSelection, c.ModeSettings[0].DataPoints[0].X);
                return 0;
            };
            // fan-default-mode: default smart-fan levels for this processor (or EZTUNE_CPU=vendor:signature).
            Commands["fan-default-mode"] = args =>
            {
                var s = new FanDefaultModeSwitch();
                Console.WriteLine("cpu={0} system={1}", s.CpuLevel, s.SystemLevel);
                return 0;
            };
            // fan-texts a b: compares two overclock warning headers and clones one.
            Commands["fan-texts"] = args =>
            {
                var a = new MB.CPNT.EZTune.Languages.OverclockWarningComboString { Header = args.Length > 0 ? args[0] : "OK" };
                var b = new MB.CPNT.EZTune.Languages.OverclockWarningComboString { Header = args.Length > 1 ? args[1] : "ok" };
                Console.WriteLine("equal={0} cloneEqual={1}", a.Equals(b), a.Equals((MB.CPNT.EZTune.Languages.OverclockWarningComboString)a.Clone()));
                return 0;
            };
        }
    }
}
