using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
    public enum SensorTypes { Temperature, FanSpeed, Voltage }
    public enum HardwareMonitorSourceTypes { None, IndependentHardwareMonitorService }
    public class HardwareMonitoredData
    {
        public string Title { get; set; }
        public SensorTypes SensorType { get; set; }
        public float Value { get; set; }
    }
    public class HardwareMonitoredDataCollection : List<HardwareMonitoredData> { }
}

namespace Norrano.EnvironmentControl.Common
{
    public enum ProductDeviceTypes { Cpu, Vga, VGA, SecondVga, Memory, MemorySPD }

    public static class FindData
    {
        public static int IndexOf(SensorTypes type, string title, ref HardwareMonitoredDataCollection datas)
            => datas.FindIndex(d => d.SensorType == type && string.Equals(d.Title, title, StringComparison.InvariantCulture));
    }
}

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    /// <summary>Temperature input indexes: board inputs first, then 100+ for graphics cards, 200+ for memory.</summary>
    public static class SmartFanMultiCurveConfigConverter
    {
        const int VGA_BASE = 100, MEMORY_BASE = 200;
        public static ProductDeviceTypes ToProductDeviceType(int temperatureInputIndex)
            => temperatureInputIndex >= MEMORY_BASE ? ProductDeviceTypes.Memory : temperatureInputIndex >= VGA_BASE ? ProductDeviceTypes.Vga : ProductDeviceTypes.Cpu;
        public static int ToTemperatureInputSelection(ProductDeviceTypes type, int index)
        {
            switch (type)
            {
                case ProductDeviceTypes.Vga: case ProductDeviceTypes.VGA: return VGA_BASE + index;
                case ProductDeviceTypes.SecondVga: return VGA_BASE + 1 + index;
                case ProductDeviceTypes.Memory: case ProductDeviceTypes.MemorySPD: return MEMORY_BASE + index;
                default: return index;
            }
        }
    }
}

namespace Norrano.Globalization.Temperature
{
    public enum TemperatureUnits { Celsius, Fahrenheit }
    public static class TemperatureUnitConverter
    {
        public const string CelsiusUnit = "°C", FahrenheitUnit = "°F";
        public static double CelsiusToFahrenheit(double celsius) => celsius * 9.0 / 5.0 + 32.0;
    }
}

namespace Norrano.Diagnostics
{
    public static class DebugConsole
    {
        public static void WriteLine(string text) => System.Diagnostics.Debug.WriteLine(text);
        public static void WriteLine(Exception exc, System.Diagnostics.EventLogEntryType type) => System.Diagnostics.Debug.WriteLine(type + ": " + exc);
    }
}

namespace MB.CPNT.EZTune.Utilities.Processor
{
    using Norrano.Processor;
    public class ProcessorBasicInfo
    {
        static ProcessorBasicInfo m_instance;
        public static ProcessorBasicInfo Instance => m_instance ?? (m_instance = new ProcessorBasicInfo());
        ProcessorBasicInfo() { ProcessorInterpretor.GetManuature(out var v, out var s); Vendor = v; Signature = s; }
        public ProcessorVendors Vendor { get; }
        public uint Signature { get; }
    }
}

namespace MB.CPNT.EZTune.Languages
{
    public static class CulturesHelper
    {
        /// <summary>Fills the table with the memory-integrity texts found in the control's resources:
        /// the short layout when its message key exists, else the long layout.</summary>
        public static void GetMemoryIntegrityText(System.Windows.Controls.UserControl obj, ref System.Collections.Generic.Dictionary<string, string> table)
        {
            string[] keys = obj.TryFindResource("PERFORMANCE_MESSAGE_MEMORY_INTEGRITY10") is string
                ? new[] { "PERFORMANCE_TITLE_WARNING", "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY10", "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY11", "COMMON_YES", "COMMON_NO" }
                : new[] { "PERFORMANCE_TITLE_WARNING", "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY", "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY1", "PERFORMANCE_MESSAGE_MEMORY_INTEGRITY2", "PERFORMANCE_MESSAGE_RESTART_SYSTEM_AFTER_DISABLE_MEMORY_INTEGRITY", "COMMON_YES", "COMMON_NO" };
            foreach (var k in keys) if (obj.TryFindResource(k) is string v) table[k] = v;
        }
    }
}
