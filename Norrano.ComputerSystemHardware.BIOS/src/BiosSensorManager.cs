/*
 * Lower layer that reads and writes the BIOS sensor variable (the raw GcSensorSetupData bytes)
 * through the firmware variable store, and reports failures as an error message.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.SensorVariable
{
    public class BiosSensorManager
    {
        private readonly FirmwareVariableStore _store;

        public BiosSensorManager()
            : this(new FirmwareVariableStore())
        {
        }

        public BiosSensorManager(FirmwareVariableStore store)
        {
            _store = store;
        }

        public bool ReadSensorSettings(out GcSensorSetupData data, out string errorMessage)
        {
            data = default(GcSensorSetupData);
            try
            {
                byte[] raw = _store.GetVariable();
                if (raw == null || raw.Length != SensorVariableLayout.StructSize)
                {
                    errorMessage = "Sensor variable is missing or has the wrong size.";
                    return false;
                }

                data = GcSensorMapper.FromBytes(raw);
                errorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        public bool WriteSensorSettings(ref GcSensorSetupData data, out string errorMessage)
        {
            try
            {
                _store.SetVariable(GcSensorMapper.ToBytes(data));
                errorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }
    }
}
