/*
 * Gives the byte offsets and sizes of the packed sensor block, describing the same layout that
 * GcSensorSetupData declares through its field order. The helper methods turn a fan index and a
 * curve-point index into an absolute byte offset, and read or write little-endian 16-bit values in
 * a raw buffer. Most offsets are built from the one before them, so changing a length or the block
 * size moves everything after it. The chain ends at ExtraVectorBStartTempOffset + 1 = 0x26F, which
 * equals StructSize. The index helpers throw ArgumentOutOfRangeException on bad input rather than
 * clamping it.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.SensorVariable
{
    /// <summary>
    /// Packed layout constants that mirror the C struct definitions.
    /// </summary>
    public static class SensorVariableLayout
    {
        /// <summary>
        /// Gets the exact struct size declared by SENSOR_VARIABLE.
        /// </summary>
        public const int StructSize = 0x26F;

        /// <summary>
        /// These offsets belong to the inner SENSOR_VARIABLE structure,
        /// even though P/Invoke edits may use the outer INF SV block as the actual read/write base.
        /// </summary>
        public const int HeaderOffset = 0x00;
        /// <summary>
        /// BIOSID is a padded C string field.
        /// </summary>
        public const int BiosIdOffset = 0x00;
        /// <summary>
        /// Fixed byte length of the BIOSID field.
        /// </summary>
        public const int BiosIdSize = 0x08;

        /// <summary>
        /// Byte offset of the exported Size field.
        /// </summary>
        public const int SizeOffset = 0x08;
        /// <summary>
        /// Byte offset of the exported Version field.
        /// </summary>
        public const int VersionOffset = 0x0A;
        /// <summary>
        /// Byte offset of the CPUFanNum field.
        /// </summary>
        public const int CpuFanNumOffset = 0x0C;
        /// <summary>
        /// Byte offset of the SysFanNum field.
        /// </summary>
        public const int SysFanNumOffset = 0x0D;

        /// <summary>
        /// Packed SMARTFAN_DATA block size.
        /// </summary>
        public const int FanBlockSize = 0x2D;
        /// <summary>
        /// Offset of CpuSmartFan1.
        /// </summary>
        public const int CpuSmartFan1BaseOffset = 0x0E;
        /// <summary>
        /// Offset of CpuSmartFan2.
        /// </summary>
        public const int CpuSmartFan2BaseOffset = CpuSmartFan1BaseOffset + FanBlockSize;
        /// <summary>
        /// Offset of SystemSmartFan1.
        /// </summary>
        public const int SystemSmartFan1BaseOffset = CpuSmartFan2BaseOffset + FanBlockSize;

        /// <summary>
        /// Byte offset of CpuTempWarnCtrl.
        /// </summary>
        public const int CpuTempWarnCtrlOffset = 0x022A;
        /// <summary>
        /// Byte offset of SystemTemp1WarnCtrl.
        /// </summary>
        public const int SystemTempWarnBaseOffset = CpuTempWarnCtrlOffset + 1;
        /// <summary>
        /// Byte offset of CpuFan1WarnCtrl.
        /// </summary>
        public const int CpuFanWarnBaseOffset = SystemTempWarnBaseOffset + 10;
        /// <summary>
        /// Byte offset of SystemFan1WarnCtrl.
        /// </summary>
        public const int SystemFanWarnBaseOffset = CpuFanWarnBaseOffset + 2;

        /// <summary>
        /// Byte offset of CpuSmrtFanMode.
        /// </summary>
        public const int CpuSmrtFanModeBaseOffset = SystemFanWarnBaseOffset + 10;
        /// <summary>
        /// Length of CpuSmrtFanMode.
        /// </summary>
        public const int CpuSmrtFanModeLength = 6;
        /// <summary>
        /// Byte offset of SysSmrtFanMode.
        /// </summary>
        public const int SysSmrtFanModeBaseOffset = CpuSmrtFanModeBaseOffset + CpuSmrtFanModeLength;
        /// <summary>
        /// Length of SysSmrtFanMode.
        /// </summary>
        public const int SysSmrtFanModeLength = 10;

        /// <summary>
        /// Byte offset of CpuSmartFan1Stop.
        /// </summary>
        public const int FanStopBaseOffset = SysSmrtFanModeBaseOffset + SysSmrtFanModeLength;

        /// <summary>
        /// Byte offset of CpuSmartFan1CurveMode.
        /// </summary>
        public const int CurveModeBaseOffset = FanStopBaseOffset + 12;

        /// <summary>
        /// Byte offset of ExtraVectorAFanSlope.
        /// </summary>
        public const int ExtraVectorAFanSlopeOffset = CurveModeBaseOffset + 12;
        /// <summary>
        /// Byte offset of ExtraVectorAStartTemp.
        /// </summary>
        public const int ExtraVectorAStartTempOffset = ExtraVectorAFanSlopeOffset + 2;
        /// <summary>
        /// Byte offset of ExtraVectorBFanSlope.
        /// </summary>
        public const int ExtraVectorBFanSlopeOffset = ExtraVectorAStartTempOffset + 1;
        /// <summary>
        /// Byte offset of ExtraVectorBStartTemp.
        /// </summary>
        public const int ExtraVectorBStartTempOffset = ExtraVectorBFanSlopeOffset + 2;

        /// <summary>
        /// Relative offset of Ctrl within SMARTFAN_DATA.
        /// </summary>
        public const int CtrlOffset = 0x00;
        /// <summary>
        /// Relative offset of OffTemp within SMARTFAN_DATA.
        /// </summary>
        public const int OffTempOffset = 0x01;
        /// <summary>
        /// Relative offset of StartTemp within SMARTFAN_DATA.
        /// </summary>
        public const int StartTempOffset = 0x02;
        /// <summary>
        /// Relative offset of FullSpeedTemp within SMARTFAN_DATA.
        /// </summary>
        public const int FullSpeedTempOffset = 0x03;
        /// <summary>
        /// Relative offset of StartPWM within SMARTFAN_DATA.
        /// </summary>
        public const int StartPwmOffset = 0x04;
        /// <summary>
        /// Relative offset of Slope within SMARTFAN_DATA.
        /// </summary>
        public const int SlopeOffset = 0x05;
        /// <summary>
        /// Relative offset of TempDelta within SMARTFAN_DATA.
        /// </summary>
        public const int TempDeltaOffset = 0x07;
        /// <summary>
        /// Relative offset of TempIn within SMARTFAN_DATA.
        /// </summary>
        public const int TempInOffset = 0x08;
        /// <summary>
        /// Relative offset of AStartTemp within SMARTFAN_DATA.
        /// </summary>
        public const int CurvePointStartOffset = TempInOffset + 1;
        /// <summary>
        /// Size of each repeated A-I curve point record.
        /// </summary>
        public const int CurvePointSize = 0x04;
        /// <summary>
        /// Total number of user-facing SMARTFAN points: A-I.
        /// </summary>
        public const int CurvePointCount = 0x09;
        /// <summary>
        /// Relative offset of the start temperature inside one A-I point record.
        /// </summary>
        public const int CurvePointStartTempOffset = 0x00;
        /// <summary>
        /// Relative offset of the start PWM inside one A-I point record.
        /// </summary>
        public const int CurvePointStartPwmOffset = 0x01;
        /// <summary>
        /// Relative offset of the slope inside one A-I point record.
        /// </summary>
        public const int CurvePointSlopeOffset = 0x02;

        /// <summary>
        /// Gets the packed fan block offset for one CPU fan.
        /// </summary>
        /// <param name="fanIndex1Based">A 1-based CPU fan index.</param>
        /// <returns>The packed offset of the fan block.</returns>
        public static int GetCpuFanBaseOffset(int fanIndex1Based)
        {
            // The limit of 2 comes from the two CPU blocks in the struct, not from the board's
            // CPUFanNum; the service checks the reported count separately.
            if (fanIndex1Based < 1 || fanIndex1Based > 2)
            {
                throw new ArgumentOutOfRangeException("fanIndex1Based", "CPU fan index must be in range 1..2.");
            }

            // Example: index 1 returns 0x0E, and index 2 returns 0x0E + 1 × 0x2D = 0x3B.
            return CpuSmartFan1BaseOffset + ((fanIndex1Based - 1) * FanBlockSize);
        }

        /// <summary>
        /// Gets the packed fan block offset for one system fan.
        /// </summary>
        /// <param name="fanIndex1Based">A 1-based system fan index.</param>
        /// <returns>The packed offset of the fan block.</returns>
        public static int GetSystemFanBaseOffset(int fanIndex1Based)
        {
            // The limit of 10 matches the ten SystemSmartFan blocks, whatever SysFanNum the board
            // reports.
            if (fanIndex1Based < 1 || fanIndex1Based > 10)
            {
                throw new ArgumentOutOfRangeException("fanIndex1Based", "System fan index must be in range 1..10.");
            }

            // SystemSmartFan1BaseOffset is 0x0E + 2 × 0x2D = 0x68. Example: index 3 returns 0x68 +
            // 2 × 45 = 0xC2.
            return SystemSmartFan1BaseOffset + ((fanIndex1Based - 1) * FanBlockSize);
        }

        /// <summary>
        /// Gets the packed SVR point offset for the A-I point.
        /// </summary>
        /// <param name="fanBaseOffset">The base offset of the owning fan block.</param>
        /// <param name="pointIndex0Based">The A-I point, where 0 maps to A and 8 maps to I.</param>
        /// <returns>The packed offset of the point record.</returns>
        public static int GetCurvePointOffset(int fanBaseOffset, int pointIndex0Based)
        {
            // Only the point index is checked. fanBaseOffset is not validated, so any value,
            // including one outside the block, passes straight into the sum.
            if (pointIndex0Based < 0 || pointIndex0Based >= CurvePointCount)
            {
                throw new ArgumentOutOfRangeException("pointIndex0Based", "Curve point index must be in range 0..8.");
            }

            // Example: CPU fan 2, point C (index 2) gives 0x3B + 9 + 2 × 4 = 0x4C. That point's
            // PWM is at 0x4D and its slope occupies 0x4E–0x4F.
            return fanBaseOffset + CurvePointStartOffset + (pointIndex0Based * CurvePointSize);
        }

        /// <summary>
        /// Reads a little-endian 16-bit value from a packed byte array.
        /// </summary>
        public static ushort ReadUInt16LittleEndian(byte[] data, int offset)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Both offset and offset + 1 must fall inside the array, so the last accepted offset
            // is Length − 2, for example 0x26D in a 0x26F-byte buffer.
            if (offset < 0 || offset + 1 >= data.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            // The low byte comes first: bytes 0x34 then 0x12 yield 0x1234.
            return (ushort)(data[offset] | (data[offset + 1] << 8));
        }

        /// <summary>
        /// Writes a little-endian 16-bit value into a packed byte array.
        /// </summary>
        public static void WriteUInt16LittleEndian(byte[] data, int offset, ushort value)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // The bounds rule is the same as in the reader, so a value can never be written half
            // inside the buffer.
            if (offset < 0 || offset + 1 >= data.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            // The low byte is stored first, so 0x1234 becomes 0x34 then 0x12. This mirrors
            // ReadUInt16LittleEndian, so writing and then reading the same offset returns the
            // value unchanged.
            data[offset] = (byte)(value & 0xFF);
            data[offset + 1] = (byte)((value >> 8) & 0xFF);
        }

        /// <summary>
        /// Returns true when the CpuSmrtFanMode index belongs to the public Reserved set.
        /// </summary>
        public static bool IsCpuSmrtFanModeReservedIndex(int index)
        {
            // The valid range 0..5 comes from CpuSmrtFanModeLength; a change to that length moves
            // this bound with it.
            if (index < 0 || index >= CpuSmrtFanModeLength)
            {
                throw new ArgumentOutOfRangeException("index", "CpuSmrtFanMode index must be in range 0..5.");
            }

            // Indices 0 and 1 return false, and indices 2 through 5 return true.
            return index >= 2;
        }

    }
}
