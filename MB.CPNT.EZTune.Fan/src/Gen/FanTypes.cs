using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public enum FanConfigMode { DutyCycle, Workload, PrecisePWM }
    public enum FanOperateModes { Manual, Auto }
}

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem
{
    public struct DataPoint
    {
        public DataPoint(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>One mode's fan curve: points of (temperature X, duty/workload Y).</summary>
    public class SmartFanDataPointSet : ICloneable
    {
        public FanConfigMode Mode { get; set; }
        public int DeltaTemperature { get; set; }
        public List<DataPoint> DataPoints { get; set; } = new List<DataPoint>();
        public object Clone() => new SmartFanDataPointSet { Mode = Mode, DeltaTemperature = DeltaTemperature, DataPoints = new List<DataPoint>(DataPoints) };
    }
}

namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
    public enum SmartFanLevels { Silent, Auto, Advanced, FullSpeed, Manual }
}

namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary
{
    /// <summary>A fan's curve settings for every mode, with the active mode and temperature input.</summary>
    public class SmartFanDataPointConfig : ICloneable
    {
        public string Title { get; set; }
        public int TemperatureInputSelection { get; set; }
        public FanConfigMode Mode { get; set; }
        public List<SmartFanDataPointSet> ModeSettings { get; set; } = new List<SmartFanDataPointSet>();
        public int IndexOfModeSettings(FanConfigMode mode) => ModeSettings.FindIndex(s => s != null && s.Mode == mode);
        public object Clone() => new SmartFanDataPointConfig { Title = Title, TemperatureInputSelection = TemperatureInputSelection, Mode = Mode, ModeSettings = ModeSettings.ConvertAll(s => (SmartFanDataPointSet)s.Clone()) };
    }
}

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode
{
    public class AutoFanStopTemperatureInputConfig
    {
        public int Index { get; set; }
        public int MinimumValue { get; set; }
        public int DebounceValue { get; set; }
    }

    public class AutoFanStopConfig : ICloneable
    {
        public int Index { get; set; }
        public string Title { get; set; }
        public bool IsEnabled { get; set; }
        public AutoFanStopTemperatureInputConfig TemperatureInputConfig { get; set; } = new AutoFanStopTemperatureInputConfig();
        public object Clone() => new AutoFanStopConfig { Index = Index, Title = Title, IsEnabled = IsEnabled, TemperatureInputConfig = new AutoFanStopTemperatureInputConfig { Index = TemperatureInputConfig.Index, MinimumValue = TemperatureInputConfig.MinimumValue, DebounceValue = TemperatureInputConfig.DebounceValue } };
    }

    public static class AutoFanStopConfigFinder
    {
        public static int IndexOf(List<AutoFanStopConfig> configs, string title) => configs.FindIndex(c => string.Compare(c.Title, title, StringComparison.InvariantCulture) == 0);
    }
}

namespace Norrano.Processor.Amd
{
    public enum AmdCodeNames { Unknown, Matisse, Vermeer, Cezanne, Renoir, Raphael, Phoenix, GraniteRidge, StrixPoint }
    public enum AmdSocketTypes { Unfounded, AM4, AM5 }

    public static class AmdCPUParser
    {
        /// <summary>Decodes family/model from a CPUID signature to the desktop code name and its socket.</summary>
        public static void ToCodeName(uint signature, out AmdCodeNames codeName, out AmdSocketTypes socketType)
        {
            uint family = ((signature >> 8) & 0xF) + ((signature >> 20) & 0xFF);
            uint model = ((signature >> 12) & 0xF0) | ((signature >> 4) & 0xF);
            codeName = AmdCodeNames.Unknown; socketType = AmdSocketTypes.Unfounded;
            if (family == 0x17 && model >= 0x70 && model <= 0x7F) { codeName = AmdCodeNames.Matisse; socketType = AmdSocketTypes.AM4; }
            else if (family == 0x17 && model >= 0x60 && model <= 0x6F) { codeName = AmdCodeNames.Renoir; socketType = AmdSocketTypes.AM4; }
            else if (family == 0x19 && model <= 0x0F || family == 0x19 && model >= 0x20 && model <= 0x2F) { codeName = AmdCodeNames.Vermeer; socketType = AmdSocketTypes.AM4; }
            else if (family == 0x19 && model >= 0x50 && model <= 0x5F) { codeName = AmdCodeNames.Cezanne; socketType = AmdSocketTypes.AM4; }
            else if (family == 0x19 && model >= 0x60 && model <= 0x6F) { codeName = AmdCodeNames.Raphael; socketType = AmdSocketTypes.AM5; }
            else if (family == 0x19 && model >= 0x70 && model <= 0x7F) { codeName = AmdCodeNames.Phoenix; socketType = AmdSocketTypes.AM5; }
            else if (family == 0x1A && model >= 0x40 && model <= 0x4F) { codeName = AmdCodeNames.GraniteRidge; socketType = AmdSocketTypes.AM5; }
            else if (family == 0x1A && model >= 0x20 && model <= 0x2F) { codeName = AmdCodeNames.StrixPoint; socketType = AmdSocketTypes.AM5; }
        }
    }
}
