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
            // fan-autostop [title-to-enable min]: the emulated service holds CPU_FAN and SYS_FAN1; writes a change, prints before/after.
            Commands["fan-autostop"] = args =>
            {
                var fans = new List<AutoFanStopConfig>();
                FanDataConverter.ToAutoFanStopConfig(new List<SmartFanDataPointConfig> { Curve003("CPU_FAN", 0, 3), Curve003("SYS_FAN1", 40, 2) }, ref fans);
                AutoFanStopService.Fans = fans;
                var wrapper = new FanAutoStopWrapper();
                Console.WriteLine("supported={0}", wrapper.IsSupported); Print003(wrapper.Configures);
                var changed = wrapper.Configures.ConvertAll(c => (AutoFanStopConfig)c.Clone());
                var target = changed.Find(c => c.Title == (args.Length > 0 ? args[0] : "CPU_FAN"));
                target.IsEnabled = true; target.TemperatureInputConfig.MinimumValue = args.Length > 1 ? int.Parse(args[1]) : 35;
                Console.WriteLine("write={0} service writes={1}", wrapper.Write(changed), AutoFanStopService.Writes.Count);
                wrapper.Refresh(); Print003(wrapper.Configures);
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
