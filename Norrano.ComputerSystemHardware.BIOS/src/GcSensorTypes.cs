/*
 * Declares the byte-for-byte layouts of the firmware's sensor and fan-control block and its preset
 * curve blocks. Every struct uses sequential layout with one-byte packing, so no padding is
 * inserted between fields. GcSensorSetupData holds twelve SmartFanData blocks, two CPU then ten
 * system, followed by per-sensor and per-fan byte runs in the same CPU-first order. The byte
 * offsets in SensorVariableLayout follow from this field order, so reordering or resizing a field
 * here shifts every offset after it. GcSensorSetupData is the value the service reads, edits and
 * writes back.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.BIOS.SensorVariable
{
    /// <summary>
    /// Packed BIOS structure that mirrors the exposed SV-based sensor/fan setup block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GcSensorSetupData
    {
        /// <summary>
        /// ByValArray marshals BIOSID inline as a fixed run of BiosIdSize (8) bytes rather than as
        /// a pointer, which is why Size lands at 0x08.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SensorVariableLayout.BiosIdSize)]
        public byte[] BIOSID;
        /// <summary>
        /// Size and Version are two-byte fields at 0x08 and 0x0A; the service hands Version out
        /// widened to int.
        /// </summary>
        public ushort Size;
        public ushort Version;
        /// <summary>
        /// These two counts are what the service checks fan indices against. A fan block past the
        /// count still occupies its bytes, but ReadFanConfig and WriteFanConfig reject its index.
        /// </summary>
        public byte CPUFanNum;
        public byte SysFanNum;

        /// <summary>
        /// Each SmartFanData is 45 (0x2D) bytes, so CpuSmartFan1 starts at 0x0E and CpuSmartFan2 at
        /// 0x3B.
        /// </summary>
        public SmartFanData CpuSmartFan1;
        public SmartFanData CpuSmartFan2;

        /// <summary>
        /// The ten system blocks follow in 45-byte steps from 0x68. All twelve blocks together span
        /// 540 bytes and end at 0x22A, where CpuTempWarnCtrl begins.
        /// </summary>
        public SmartFanData SystemSmartFan1;
        public SmartFanData SystemSmartFan2;
        public SmartFanData SystemSmartFan3;
        public SmartFanData SystemSmartFan4;
        public SmartFanData SystemSmartFan5;
        public SmartFanData SystemSmartFan6;
        public SmartFanData SystemSmartFan7;
        public SmartFanData SystemSmartFan8;
        public SmartFanData SystemSmartFan9;
        public SmartFanData SystemSmartFan10;

        /// <summary>
        /// Eleven temperature warning bytes, CPU first, occupy 0x22A through 0x234.
        /// </summary>
        public byte CpuTempWarnCtrl;
        public byte SystemTemp1WarnCtrl;
        public byte SystemTemp2WarnCtrl;
        public byte SystemTemp3WarnCtrl;
        public byte SystemTemp4WarnCtrl;
        public byte SystemTemp5WarnCtrl;
        public byte SystemTemp6WarnCtrl;
        public byte SystemTemp7WarnCtrl;
        public byte SystemTemp8WarnCtrl;
        public byte SystemTemp9WarnCtrl;
        public byte SystemTemp10WarnCtrl;

        /// <summary>
        /// The CPU fan warning bytes sit at 0x235 and 0x236, and the ten system fan warning bytes
        /// follow from 0x237.
        /// </summary>
        public byte CpuFan1WarnCtrl;
        public byte CpuFan2WarnCtrl;

        public byte SystemFan1WarnCtrl;
        public byte SystemFan2WarnCtrl;
        public byte SystemFan3WarnCtrl;
        public byte SystemFan4WarnCtrl;
        public byte SystemFan5WarnCtrl;
        public byte SystemFan6WarnCtrl;
        public byte SystemFan7WarnCtrl;
        public byte SystemFan8WarnCtrl;
        public byte SystemFan9WarnCtrl;
        public byte SystemFan10WarnCtrl;

        /// <summary>
        /// Six CPU mode bytes start at 0x241; the layout class treats indices 2 through 5 of this
        /// run as its Reserved set.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SensorVariableLayout.CpuSmrtFanModeLength)]
        public byte[] CpuSmrtFanMode;

        /// <summary>
        /// Ten system mode bytes start at 0x247.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SensorVariableLayout.SysSmrtFanModeLength)]
        public byte[] SysSmrtFanMode;

        /// <summary>
        /// Twelve stop bytes start at 0x251, one per fan block, in the same order as the
        /// SmartFanData fields.
        /// </summary>
        public byte CpuSmartFan1Stop;
        public byte CpuSmartFan2Stop;

        public byte SystemSmartFan1Stop;
        public byte SystemSmartFan2Stop;
        public byte SystemSmartFan3Stop;
        public byte SystemSmartFan4Stop;
        public byte SystemSmartFan5Stop;
        public byte SystemSmartFan6Stop;
        public byte SystemSmartFan7Stop;
        public byte SystemSmartFan8Stop;
        public byte SystemSmartFan9Stop;
        public byte SystemSmartFan10Stop;

        /// <summary>
        /// Twelve curve mode bytes start at 0x25D, again in fan-block order.
        /// </summary>
        public byte CpuSmartFan1CurveMode;
        public byte CpuSmartFan2CurveMode;

        public byte SystemSmartFan1CurveMode;
        public byte SystemSmartFan2CurveMode;
        public byte SystemSmartFan3CurveMode;
        public byte SystemSmartFan4CurveMode;
        public byte SystemSmartFan5CurveMode;
        public byte SystemSmartFan6CurveMode;
        public byte SystemSmartFan7CurveMode;
        public byte SystemSmartFan8CurveMode;
        public byte SystemSmartFan9CurveMode;
        public byte SystemSmartFan10CurveMode;

        /// <summary>
        /// The trailing fields occupy 0x269 through 0x26E, so the struct ends at 0x26F, equal to
        /// StructSize. This confirms that the field list and the offset constants describe the same
        /// layout.
        /// </summary>
        public ushort ExtraVectorAFanSlope;
        public byte ExtraVectorAStartTemp;
        public ushort ExtraVectorBFanSlope;
        public byte ExtraVectorBStartTemp;
    }

    /// <summary>
    /// Packed BIOS structure that mirrors the PresetSmartFanData block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PresetSmartFanData
    {
        /// <summary>
        /// This record has no Ctrl, TempDelta or TempIn, so its header is six bytes and the whole
        /// record is 42 bytes. Its offsets differ from SmartFanData's, so the SmartFanData relative
        /// offsets in SensorVariableLayout do not apply to it.
        /// </summary>
        public byte OffTemp;
        public byte StartTemp;
        public byte FullSpeedTemp;
        public byte StartPwm;
        public ushort Slope;

        /// <summary>
        /// Nine 4-byte point records, A through I, each hold a start temperature, a start PWM and a
        /// two-byte slope.
        /// </summary>
        public byte AStartTemp;
        public byte AStartPwm;
        public ushort ASlope;

        public byte BStartTemp;
        public byte BStartPwm;
        public ushort BSlope;

        public byte CStartTemp;
        public byte CStartPwm;
        public ushort CSlope;

        public byte DStartTemp;
        public byte DStartPwm;
        public ushort DSlope;

        public byte EStartTemp;
        public byte EStartPwm;
        public ushort ESlope;

        public byte FStartTemp;
        public byte FStartPwm;
        public ushort FSlope;

        public byte GStartTemp;
        public byte GStartPwm;
        public ushort GSlope;

        public byte HStartTemp;
        public byte HStartPwm;
        public ushort HSlope;

        public byte IStartTemp;
        public byte IStartPwm;
        public ushort ISlope;
    }

    /// <summary>
    /// Packed BIOS structure that mirrors the standalone sensor/fan mode structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GcSensorFanModeData
    {
        /// <summary>
        /// The four presets sit back to back at 42 bytes each, 168 bytes in total.
        /// </summary>
        public PresetSmartFanData CpuNormal;
        public PresetSmartFanData CpuSilent;
        public PresetSmartFanData SystemNormal;
        public PresetSmartFanData SystemSilent;
    }

    /// <summary>
    /// Packed BIOS structure that mirrors SMARTFAN_DATA.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SmartFanData
    {
        /// <summary>
        /// The header matches the relative offset constants: Ctrl 0, OffTemp 1, StartTemp 2,
        /// FullSpeedTemp 3, StartPWM 4, Slope 5–6, TempDelta 7, TempIn 8.
        /// </summary>
        public byte Ctrl;
        public byte OffTemp;
        public byte StartTemp;
        public byte FullSpeedTemp;
        public byte StartPWM;
        /// <summary>
        /// With Pack = 1, Slope starts at the odd offset 5 and TempDelta directly follows at 7,
        /// with no alignment gap.
        /// </summary>
        public ushort Slope;
        public byte TempDelta;
        public byte TempIn;

        public byte AStartTemp;
        public byte AStartPWM;
        public ushort ASlope;

        public byte BStartTemp;
        public byte BStartPWM;
        public ushort BSlope;

        public byte CStartTemp;
        public byte CStartPWM;
        public ushort CSlope;

        public byte DStartTemp;
        public byte DStartPWM;
        public ushort DSlope;

        public byte EStartTemp;
        public byte EStartPWM;
        public ushort ESlope;

        public byte FStartTemp;
        public byte FStartPWM;
        public ushort FSlope;

        public byte GStartTemp;
        public byte GStartPWM;
        public ushort GSlope;

        public byte HStartTemp;
        public byte HStartPWM;
        public ushort HSlope;

        public byte IStartTemp;
        public byte IStartPWM;
        public ushort ISlope;
    }

}
