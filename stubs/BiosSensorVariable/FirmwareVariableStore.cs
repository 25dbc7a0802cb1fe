// Stand-in for the UEFI firmware variable store (the BIOS sensor variable that the real program
// reads and writes through the firmware environment-variable API). Here the variable is a file
// holding its raw GcSensorSetupData bytes; the path comes from GC_SENSOR_VARIABLE_FILE or the
// constructor, default "GcSensorSetupData.bin".
using System;
using System.IO;

namespace Norrano.ComputerSystemHardware.BIOS.SensorVariable
{
    public sealed class FirmwareVariableStore
    {
        public FirmwareVariableStore()
            : this(Environment.GetEnvironmentVariable("GC_SENSOR_VARIABLE_FILE") ?? "GcSensorSetupData.bin")
        {
        }

        public FirmwareVariableStore(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        /// <summary>Returns the variable's bytes, or null when it does not exist.</summary>
        public byte[] GetVariable()
        {
            return File.Exists(Path) ? File.ReadAllBytes(Path) : null;
        }

        public void SetVariable(byte[] data)
        {
            File.WriteAllBytes(Path, data);
        }
    }
}
