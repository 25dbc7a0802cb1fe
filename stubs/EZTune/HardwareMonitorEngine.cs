// Stand-ins for the host program's hardware-monitor engine (sensor readings and sensor titles read
// from the Super I/O chip through its service) and its board-identity reader (LED number from the
// board firmware). The emulated board keeps its sensors in Sensors, its LED number in LedNumber.
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor
{
    public class HardwareMonitorControlModule
    {
        public static List<HardwareMonitoredData> Sensors = new List<HardwareMonitoredData>();
        public HardwareMonitorSourceTypes SourceType { get; private set; }
        public void Initialize(HardwareMonitorSourceTypes source) { SourceType = source; }
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection datas, bool includeFans, bool includeVoltages)
        {
            foreach (var s in Sensors)
                if (s.SensorType == SensorTypes.Temperature || includeFans && s.SensorType == SensorTypes.FanSpeed || includeVoltages && s.SensorType == SensorTypes.Voltage)
                    datas.Add(new HardwareMonitoredData { Title = s.Title, SensorType = s.SensorType, Value = s.Value });
        }
    }
}

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    public class ControlFanManagement
    {
        public static ControlFanManagement Instance { get; } = new ControlFanManagement();
        /// <summary>Titles of the board's temperature inputs, by input index.</summary>
        public static List<string> TemperatureTitles = new List<string>();
        public void GetSensorTitle(SensorTypes type, int index, out string title)
        {
            title = type == SensorTypes.Temperature && index >= 0 && index < TemperatureTitles.Count ? TemperatureTitles[index] : string.Empty;
        }
    }
}

namespace Norrano.SystemInformation.Mainboard
{
    public enum MotherboardLedFormFactors { Unknown, ATX, EATX, MATX, ITX }

    public class MotherboardGroupNumber
    {
        public static MotherboardGroupNumber Instance { get; } = new MotherboardGroupNumber();
        public static ulong LedNumber;
        public void GetLedNumber(out ulong ledNumber) { ledNumber = LedNumber; }
    }

    public class MotherboardLedInfo
    {
        /// <summary>The LED number's low nibble carries the board form factor.</summary>
        public MotherboardLedInfo(ulong ledNumber) { FormFactor = (MotherboardLedFormFactors)(ledNumber & 0xF); }
        public MotherboardLedFormFactors FormFactor { get; }
    }
}
