using System;
using System.Collections.Generic;
using MB.CPNT.EZTune.Fan;
using MB.CPNT.EZTune.Languages;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using Xunit;

namespace Tests
{
    public class Part003Tests
    {
        static SmartFanDataPointConfig Curve(string t, double x) => new SmartFanDataPointConfig { Title = t, Mode = FanConfigMode.DutyCycle, ModeSettings = { new SmartFanDataPointSet { Mode = FanConfigMode.DutyCycle, DeltaTemperature = 4, DataPoints = { new DataPoint(x, 0) } } } };

        static List<AutoFanStopConfig> Fans(params double[] xs)
        {
            var l = new List<AutoFanStopConfig>(); var c = new List<SmartFanDataPointConfig>();
            for (int i = 0; i < xs.Length; i++) c.Add(Curve("F" + i, xs[i]));
            FanDataConverter.ToAutoFanStopConfig(c, ref l); return l;
        }

        [Fact]
        public void ConvertTruncatesFirstPointAndSkipsMissingMode()
        {
            var l = Fans(45.8, 0.9);
            Assert.Equal(new[] { 45, 0 }, new[] { l[0].TemperatureInputConfig.MinimumValue, l[1].TemperatureInputConfig.MinimumValue });
            Assert.True(l[0].IsEnabled); Assert.False(l[1].IsEnabled);
            var c = Curve("X", 50); c.Mode = FanConfigMode.Workload;
            FanDataConverter.ToAutoFanStopConfig(0, c, out var r);
            Assert.Equal(3, r.TemperatureInputConfig.DebounceValue);
        }

        [Fact]
        public void AutoStopWriteDisablesFirstThenAppliesUserValues()
        {
            AutoFanStopService.Available = true; AutoFanStopService.Fans = Fans(40, 50); AutoFanStopService.Writes.Clear();
            var w = new FanAutoStopWrapper();
            var user = new List<AutoFanStopConfig> { (AutoFanStopConfig)w.Configures[1].Clone(), (AutoFanStopConfig)w.Configures[0].Clone() };
            user[0].IsEnabled = false; user[0].TemperatureInputConfig.MinimumValue = 30;
            Assert.True(w.Write(user));
            Assert.Equal(2, AutoFanStopService.Writes.Count);
            Assert.Equal(2, AutoFanStopService.Writes[0][1].TemperatureInputConfig.MinimumValue);
            Assert.False(AutoFanStopService.Fans[1].IsEnabled);
            Assert.Equal(30, AutoFanStopService.Fans[1].TemperatureInputConfig.MinimumValue);
            Assert.False(w.Write(new List<AutoFanStopConfig> { user[0] }));
        }

        [Fact]
        public void AutoStopWriteWithUnknownTitleSendsNothing()
        {
            AutoFanStopService.Available = true; AutoFanStopService.Fans = Fans(40, 50); AutoFanStopService.Writes.Clear();
            var w = new FanAutoStopWrapper();
            var user = new List<AutoFanStopConfig> { (AutoFanStopConfig)w.Configures[0].Clone(), (AutoFanStopConfig)w.Configures[1].Clone() };
            user[0].IsEnabled = false; user[1].Title = "NO_SUCH_FAN";
            Assert.False(w.Write(user));
            Assert.Empty(AutoFanStopService.Writes);
        }

        [Fact]
        public void ImportTakesCurveOfSameTitleKeepingShownInput()
        {
            var shown = new List<SmartFanDataPointConfig> { Curve("CPU_FAN", 40), Curve("SYS_FAN1", 40) }; shown[0].TemperatureInputSelection = 2;
            var merged = new List<SmartFanDataPointConfig>();
            FanDataConverter.CopyTo4ImportFromFile(shown, new List<SmartFanDataPointConfig> { Curve("SYS_FAN2", 60), Curve("CPU_FAN", 50) }, ref merged);
            Assert.Equal(new[] { 50.0, 40.0 }, new[] { merged[0].ModeSettings[0].DataPoints[0].X, merged[1].ModeSettings[0].DataPoints[0].X });
            Assert.Equal(2, merged[0].TemperatureInputSelection);
        }

        [Fact]
        public void IntelHealthNumberGivesPanelGroupForUnlistedBoards()
        {
            Assert.True(MotherboardFormFactorConverter.To(0x2_20050809UL, out MotherboardGroupIdentificationDescription d, out var f));
            Assert.Equal(new ulong[] { 0x20050809, 8 }, new ulong[] { d.GroupNumber, (ulong)d.TemperatureInputCount });
            Assert.Equal(MotherboardFormFactors.MicroATX, f);
            Assert.Equal(0x7106090BU, (uint)MotherboardGroupParser.To(0x7106090B));
        }

        [Fact]
        public void AutoStopUnsupportedWhenServiceDown()
        {
            AutoFanStopService.Fans = Fans(40); AutoFanStopService.EngineSupported = false; AutoFanStopService.Available = true;
            var w = new FanAutoStopWrapper();
            Assert.False(w.IsSupported);
            AutoFanStopService.EngineSupported = true;
        }

        [Fact]
        public void DefaultModeAdvancedOnlyForAm5()
        {
            Environment.SetEnvironmentVariable("EZTUNE_CPU", "AuthenticAMD:0x00A60F12");
            Assert.Equal(SmartFanLevels.Advanced, new FanDefaultModeSwitch().CpuLevel);
            Environment.SetEnvironmentVariable("EZTUNE_CPU", "AuthenticAMD:0x00A20F10");
            Assert.Equal(SmartFanLevels.Auto, new FanDefaultModeSwitch().CpuLevel);
            Environment.SetEnvironmentVariable("EZTUNE_CPU", null);
        }

        [Fact]
        public void OverclockTextsCompareCaseSensitive()
        {
            var a = new OverclockWarningComboString { Header = "OK" };
            Assert.False(a.Equals(new OverclockWarningComboString { Header = "ok" }));
            Assert.True(a.Equals((OverclockWarningComboString)a.Clone()));
        }
    }
}
