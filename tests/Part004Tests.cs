using System;
using System.IO;
using Norrano.ComputerSystemHardware.BIOS.SensorVariable;
using Xunit;
using L = Norrano.ComputerSystemHardware.BIOS.SensorVariable.SensorVariableLayout;

namespace Tests
{
    public class Part004Tests : IDisposable
    {
        readonly string _file = Path.GetTempFileName();

        public void Dispose() { File.Delete(_file); }

        GcSensorVar2Service Service() { return new GcSensorVar2Service(new BiosSensorManager(new FirmwareVariableStore(_file))); }

        // A block with 1 CPU fan and 3 system fans, written straight into the variable file.
        byte[] Seed()
        {
            var raw = new byte[L.StructSize];
            raw[L.VersionOffset] = 2; raw[L.CpuFanNumOffset] = 1; raw[L.SysFanNumOffset] = 3;
            File.WriteAllBytes(_file, raw);
            return raw;
        }

        static FanConfig Config(byte off, byte start, byte full) { return new FanConfig { Ctrl = FanCtrlMode.Manual, OffTemp = off, StartTemp = start, FullSpeedTemp = full, StartPwm = 40, Slope = 0x0120 }; }

        [Fact]
        public void ReadRaw_DecodesHeaderAtLayoutOffsets()
        {
            Seed();
            var d = Service().ReadRaw();
            Assert.Equal(new[] { 2, 1, 3 }, new[] { (int)d.Version, d.CPUFanNum, d.SysFanNum });
        }

        [Fact]
        public void WriteRaw_StoresPackedBlock()
        {
            var d = new GcSensorSetupData { Version = 7, SysFanNum = 4, CpuSmartFan2CurveMode = 1 };
            Service().WriteRaw(d);
            var raw = File.ReadAllBytes(_file);
            Assert.Equal(L.StructSize, raw.Length);
            Assert.Equal(new byte[] { 7, 4, 1 }, new[] { raw[L.VersionOffset], raw[L.SysFanNumOffset], raw[L.CurveModeBaseOffset + 1] });
        }

        [Fact]
        public void ReadFanConfig_ReadsSystemFanBlock()
        {
            var raw = Seed();
            int b = L.GetSystemFanBaseOffset(2);
            raw[b + L.StartTempOffset] = 35; raw[b + L.SlopeOffset] = 0x34; raw[b + L.SlopeOffset + 1] = 0x12;
            raw[L.GetCurvePointOffset(b, 8) + L.CurvePointStartPwmOffset] = 90; raw[L.FanStopBaseOffset + 3] = 1;
            File.WriteAllBytes(_file, raw);
            var c = Service().ReadFanConfig(FanZone.System, 2);
            Assert.Equal(35, c.StartTemp); Assert.Equal(0x1234, c.Slope); Assert.Equal(90, c.CurvePoints[8].StartPwm); Assert.True(c.Stop);
        }

        [Fact]
        public void WriteFanConfig_ReadsBackAndLeavesOtherFans()
        {
            var raw = Seed();
            raw[L.GetSystemFanBaseOffset(1) + L.StartTempOffset] = 55;
            File.WriteAllBytes(_file, raw);
            var s = Service();
            var c = Config(20, 30, 70);
            c.CurvePoints[0].Slope = 0x0203; c.CurveMode = CurveMode.Stair;
            s.WriteFanConfig(FanZone.System, 3, c);
            var back = s.ReadFanConfig(FanZone.System, 3);
            Assert.Equal(new[] { 20, 30, 70, 40, 0x0120, 0x0203 }, new int[] { back.OffTemp, back.StartTemp, back.FullSpeedTemp, back.StartPwm, back.Slope, back.CurvePoints[0].Slope });
            Assert.Equal(CurveMode.Stair, back.CurveMode);
            Assert.Equal(55, s.ReadFanConfig(FanZone.System, 1).StartTemp);
            Assert.Equal(FanCtrlMode.Normal, s.ReadFanConfig(FanZone.Cpu, 1).Ctrl);
        }

        [Fact]
        public void Validate_AcceptsGoodAndRejectsTemperatureOrder()
        {
            Assert.True(Service().Validate(Config(20, 30, 70)).IsValid);
            Assert.False(Service().Validate(Config(20, 80, 70)).IsValid);
        }

        [Fact]
        public void Validate_RejectsWrongCurvePointCount()
        {
            var c = Config(20, 30, 70);
            c.CurvePoints.RemoveAt(0);
            Assert.False(Service().Validate(c).IsValid);
        }

        [Fact]
        public void WriteFanConfig_InvalidConfigThrowsWithoutWriting()
        {
            var raw = Seed();
            Assert.Throws<ArgumentException>(() => Service().WriteFanConfig(FanZone.Cpu, 1, Config(50, 40, 70)));
            Assert.Equal(raw, File.ReadAllBytes(_file));
        }

        [Fact]
        public void FanIndexBeyondReportedCount_Throws()
        {
            Seed();
            Assert.Throws<ArgumentOutOfRangeException>(() => Service().ReadFanConfig(FanZone.System, 4));
            Assert.Throws<ArgumentOutOfRangeException>(() => Service().WriteFanConfig(FanZone.Cpu, 2, Config(20, 30, 70)));
        }

        [Fact]
        public void ReadRaw_MissingOrShortVariable_Throws()
        {
            File.WriteAllBytes(_file, new byte[10]);
            Assert.Throws<InvalidOperationException>(() => Service().ReadRaw());
        }
    }
}
