/*
 * Maps one fan of the packed GcSensorSetupData block to and from the public FanConfig model. The
 * struct is marshalled to its raw bytes and the fan's fields are read or written at the offsets
 * SensorVariableLayout gives, then marshalled back.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.BIOS.SensorVariable
{
    public static class GcSensorMapper
    {
        public static FanConfig ToFanConfig(GcSensorSetupData data, FanZone zone, int fanIndex)
        {
            byte[] raw = ToBytes(data);
            int b = GetFanBaseOffset(zone, fanIndex);
            int block = GetBlockIndex(zone, fanIndex);
            var config = new FanConfig
            {
                Ctrl = (FanCtrlMode)raw[b + SensorVariableLayout.CtrlOffset],
                OffTemp = raw[b + SensorVariableLayout.OffTempOffset],
                StartTemp = raw[b + SensorVariableLayout.StartTempOffset],
                FullSpeedTemp = raw[b + SensorVariableLayout.FullSpeedTempOffset],
                StartPwm = raw[b + SensorVariableLayout.StartPwmOffset],
                Slope = SensorVariableLayout.ReadUInt16LittleEndian(raw, b + SensorVariableLayout.SlopeOffset),
                TempDelta = raw[b + SensorVariableLayout.TempDeltaOffset],
                TempIn = raw[b + SensorVariableLayout.TempInOffset],
                Stop = raw[SensorVariableLayout.FanStopBaseOffset + block] != 0,
                CurveMode = (CurveMode)raw[SensorVariableLayout.CurveModeBaseOffset + block],
            };
            for (int i = 0; i < SensorVariableLayout.CurvePointCount; i++)
            {
                int p = SensorVariableLayout.GetCurvePointOffset(b, i);
                config.CurvePoints[i].StartTemp = raw[p + SensorVariableLayout.CurvePointStartTempOffset];
                config.CurvePoints[i].StartPwm = raw[p + SensorVariableLayout.CurvePointStartPwmOffset];
                config.CurvePoints[i].Slope = SensorVariableLayout.ReadUInt16LittleEndian(raw, p + SensorVariableLayout.CurvePointSlopeOffset);
            }

            return config;
        }

        public static void ApplyFanConfig(ref GcSensorSetupData data, FanZone zone, int fanIndex, FanConfig config)
        {
            byte[] raw = ToBytes(data);
            int b = GetFanBaseOffset(zone, fanIndex);
            int block = GetBlockIndex(zone, fanIndex);
            raw[b + SensorVariableLayout.CtrlOffset] = (byte)config.Ctrl;
            raw[b + SensorVariableLayout.OffTempOffset] = config.OffTemp;
            raw[b + SensorVariableLayout.StartTempOffset] = config.StartTemp;
            raw[b + SensorVariableLayout.FullSpeedTempOffset] = config.FullSpeedTemp;
            raw[b + SensorVariableLayout.StartPwmOffset] = config.StartPwm;
            SensorVariableLayout.WriteUInt16LittleEndian(raw, b + SensorVariableLayout.SlopeOffset, config.Slope);
            raw[b + SensorVariableLayout.TempDeltaOffset] = config.TempDelta;
            raw[b + SensorVariableLayout.TempInOffset] = config.TempIn;
            raw[SensorVariableLayout.FanStopBaseOffset + block] = (byte)(config.Stop ? 1 : 0);
            raw[SensorVariableLayout.CurveModeBaseOffset + block] = (byte)config.CurveMode;
            for (int i = 0; i < SensorVariableLayout.CurvePointCount; i++)
            {
                int p = SensorVariableLayout.GetCurvePointOffset(b, i);
                raw[p + SensorVariableLayout.CurvePointStartTempOffset] = config.CurvePoints[i].StartTemp;
                raw[p + SensorVariableLayout.CurvePointStartPwmOffset] = config.CurvePoints[i].StartPwm;
                SensorVariableLayout.WriteUInt16LittleEndian(raw, p + SensorVariableLayout.CurvePointSlopeOffset, config.CurvePoints[i].Slope);
            }

            data = FromBytes(raw);
        }

        public static ValidationResult Validate(FanConfig config)
        {
            var result = new ValidationResult();
            if (config == null)
            {
                result.AddError("Config is required.");
                return result;
            }

            if (!Enum.IsDefined(typeof(FanCtrlMode), config.Ctrl))
            {
                result.AddError("Ctrl is not a known fan control mode.");
            }

            if (!Enum.IsDefined(typeof(CurveMode), config.CurveMode))
            {
                result.AddError("CurveMode is not a known curve mode.");
            }

            if (config.OffTemp > config.StartTemp || config.StartTemp > config.FullSpeedTemp)
            {
                result.AddError("Temperatures must satisfy OffTemp <= StartTemp <= FullSpeedTemp.");
            }

            if (config.CurvePoints == null || config.CurvePoints.Count != SensorVariableLayout.CurvePointCount)
            {
                result.AddError("CurvePoints must hold exactly 9 points.");
            }

            return result;
        }

        internal static byte[] ToBytes(GcSensorSetupData data)
        {
            byte[] raw = new byte[SensorVariableLayout.StructSize];
            IntPtr ptr = Marshal.AllocHGlobal(raw.Length);
            try
            {
                Marshal.StructureToPtr(data, ptr, false);
                Marshal.Copy(ptr, raw, 0, raw.Length);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }

            return raw;
        }

        internal static GcSensorSetupData FromBytes(byte[] raw)
        {
            IntPtr ptr = Marshal.AllocHGlobal(SensorVariableLayout.StructSize);
            try
            {
                Marshal.Copy(raw, 0, ptr, SensorVariableLayout.StructSize);
                return (GcSensorSetupData)Marshal.PtrToStructure(ptr, typeof(GcSensorSetupData));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        private static int GetFanBaseOffset(FanZone zone, int fanIndex)
        {
            return zone == FanZone.Cpu ? SensorVariableLayout.GetCpuFanBaseOffset(fanIndex) : SensorVariableLayout.GetSystemFanBaseOffset(fanIndex);
        }

        private static int GetBlockIndex(FanZone zone, int fanIndex)
        {
            // Stop and CurveMode bytes run in fan-block order: two CPU fans, then ten system fans.
            return zone == FanZone.Cpu ? fanIndex - 1 : 2 + fanIndex - 1;
        }
    }
}
