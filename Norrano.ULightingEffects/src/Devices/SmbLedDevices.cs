// The program's own device objects that PeripheralDeviceManagement names but the first commit does not
// hold. Each SmbLedDevice drives RGB LED controllers over SMBus: a controller answers with its id byte in
// register 0xFF (LED count in 0xFE); 0x20 mode, 0x21-0x23 RGB, 0x24 brightness, 0x25 speed,
// 0x40 + 3n per-LED colour, 0x2F apply. The Patriot modules go through their own drivers instead.
using System;
using System.Collections.Generic;
using System.Drawing;
using Norrano.ULightingEffects.Metadata.SPD;
using Norrano.ULightingEffects.Utilities;

namespace Norrano.ULightingEffects.Devices
{
    public abstract class SmbLedDevice : IUleDevice
    {
        public const byte RegMode = 0x20, RegRed = 0x21, RegBright = 0x24, RegSpeed = 0x25, RegApply = 0x2F, RegLeds = 0x40, RegCount = 0xFE, RegId = 0xFF;
        public bool IsSupported { get; protected set; }
        public UleMemDeviceVendor Vendor { get; protected set; }
        public UleDeviceTypes Type { get; protected set; }
        public string Manufacturer { get; protected set; } = string.Empty;
        public UleDiskDeviceVendor Vendor4Disk { get; protected set; }
        public UleAverMediaDevice AvDeviceType { get; protected set; }
        public bool bWrongVColorModule { get; protected set; }
        protected readonly List<byte> Controllers = new List<byte>();
        int brightness = 9;

        /// <summary>Probes the given controller addresses for the id byte.</summary>
        protected SmbLedDevice(UleMemDeviceVendor vendor, string manufacturer, UleDeviceTypes type, byte id, params byte[] addresses)
        {
            if (addresses.Length > 0 && InvkSMBCtrlHelper.Instance.LibInitial() == EccConstants.Err_Success)
                foreach (byte a in addresses)
                {
                    byte v = 0;
                    if (InvkSMBCtrl.SMB_ReadByte(a, RegId, ref v) == EccConstants.Err_Success && v == id) Controllers.Add(a);
                }
            IsSupported = Controllers.Count > 0;
            if (IsSupported) { Vendor = vendor; Manufacturer = manufacturer; Type = type; }
            LogFile.wrLog(GetType().Name + " controllers found: " + Controllers.Count);
        }

        protected uint Write(byte reg, byte val, int only = -1)
        {
            for (int i = 0; i < Controllers.Count; i++)
            {
                if (only >= 0 && i != only) continue;
                uint rc = InvkSMBCtrl.SMB_WriteByte(Controllers[i], reg, val);
                if (rc != EccConstants.Err_Success) return rc;
            }
            return EccConstants.Err_Success;
        }

        /// <summary>-1 for colour, brightness or speed keeps the value the controller holds.</summary>
        public uint SetLedEffectEx(UleLightingEffectModes mode, int newColor, int newBrightness, int newSpeed, bool bSync, bool bApplyNow)
        {
            if (!IsSupported) return Ule_Status.Status_SDK_UNSUPPORT_DEVICE;
            Color c = Color.FromArgb(newColor);
            uint rc = mode == UleLightingEffectModes.Unknown ? 0 : Write(RegMode, Code(mode));
            if (rc == 0 && newColor != -1) rc = Write(RegRed, c.R) | Write(RegRed + 1, c.G) | Write(RegRed + 2, c.B);
            if (rc == 0 && newBrightness != -1) rc = Write(RegBright, (byte)newBrightness);
            if (rc == 0 && newSpeed != -1) rc = Write(RegSpeed, (byte)newSpeed);
            return rc == 0 && bApplyNow ? Apply() : rc;
        }

        public uint SetLedEffect(UleLightingEffectModes mode, int newColor, int newBrightness, int newSpeed) => SetLedEffectEx(mode, newColor, newBrightness, newSpeed, false, true);
        public uint DarkOff() => SetLedEffect(UleLightingEffectModes.Off, 0, 0, -1);
        public uint Apply() => Write(RegApply, 1);
        public uint SetBrightness(int level) { brightness = level; return SetLedEffectEx(UleLightingEffectModes.Unknown, -1, level, -1, false, false); }
        public uint SetColor(int r, int g, int b) => SetLedEffect(UleLightingEffectModes.Unknown, Color.FromArgb(r, g, b).ToArgb(), -1, -1);
        public uint SetPattern(int pattern) => SetLedEffect((UleLightingEffectModes)pattern, -1, -1, -1);
        public uint SetSpeed(int speed) => SetLedEffect(UleLightingEffectModes.Unknown, -1, -1, speed);

        public void GetLedCapability(ref int dimmCount, ref int ledCount)
        {
            byte n = 0;
            dimmCount = Controllers.Count;
            if (Controllers.Count > 0 && InvkSMBCtrl.SMB_ReadByte(Controllers[0], RegCount, ref n) == EccConstants.Err_Success) ledCount = n;
        }

        /// <summary>Sets one module's mode and per-LED colours; SetSynchronize applies them.</summary>
        public uint SetSingleLedEffect(UleLightingEffectModes mode, int dimmIdx, List<Color> colors, int newBrightness, int newSpeed)
        {
            if (dimmIdx < 0 || dimmIdx >= Controllers.Count) return Ule_Status.Status_SDK_UNSUPPORT_DEVICE;
            uint rc = Write(RegMode, Code(mode), dimmIdx);
            for (int i = 0; rc == 0 && colors != null && i < colors.Count; i++)
                rc = Write((byte)(RegLeds + 3 * i), colors[i].R, dimmIdx) | Write((byte)(RegLeds + 3 * i + 1), colors[i].G, dimmIdx) | Write((byte)(RegLeds + 3 * i + 2), colors[i].B, dimmIdx);
            if (rc == 0 && newBrightness != -1) rc = Write(RegBright, (byte)newBrightness, dimmIdx);
            if (rc == 0 && newSpeed != -1) rc = Write(RegSpeed, (byte)newSpeed, dimmIdx);
            return rc;
        }

        public uint SetSynchronize() => Apply();

        /// <summary>The mode register's value: the effect mode's own number unless the device has its codes.</summary>
        protected virtual byte Code(UleLightingEffectModes mode) => (byte)mode;

        protected static byte[] Range(byte first, int count) { var a = new byte[count]; for (int i = 0; i < count; i++) a[i] = (byte)(first + 2 * i); return a; }
    }
}

namespace Norrano.ULightingEffects.Devices.ENE.MemoryModule
{
    /// <summary>ENE DRAM LED controllers at 0xE0..0xEE, id 'E'.</summary>
    public class EneMemoryDevice : SmbLedDevice
    {
        public EneMemoryDevice() : this(null, false) { }
        public EneMemoryDevice(MemorySPDDumpFile spd, bool isDdr5) : base(UleMemDeviceVendor.ENE, "ENE", UleDeviceTypes.MemoryModule, 0x45, Range(0xE0, 8)) { }
    }
}

namespace Norrano.ULightingEffects.Devices.Galax.MemoryModule
{
    public class GalaxMemoryDevice : SmbLedDevice
    {
        public GalaxMemoryDevice(MemorySPDDumpFile spd) : base(UleMemDeviceVendor.Galax, "Galax", UleDeviceTypes.MemoryModule, 0x47, Range(0xE0, 8)) { }
    }
}

namespace Norrano.ULightingEffects.Devices.Patriot.MemoryModule
{
    /// <summary>Patriot modules through MSIO64_Patriot.dll: a PatriotLedMode pattern with the speed as its
    /// interval, and the colour for the modules the SPD lists.</summary>
    public class PatriotMemoryDevice : IUleDevice
    {
        readonly byte channels;
        public bool IsSupported { get; }
        public UleMemDeviceVendor Vendor { get; }
        public UleDeviceTypes Type { get; }
        public string Manufacturer { get; } = string.Empty;

        public PatriotMemoryDevice(MemorySPDDumpFile spd)
        {
            try { IsSupported = PatriotNativeMethods.InitializeSMB(IntPtr.Zero); }
            catch (Exception ex) { LogFile.wrLog("Patriot.InitializeSMB get exception:" + ex.Message, true); }
            if (IsSupported) { Vendor = UleMemDeviceVendor.Patriot; Manufacturer = "Patriot"; Type = UleDeviceTypes.MemoryModule; channels = (byte)spd.SPDInfos.Count; }
        }

        public uint SetLedEffect(UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed)
        {
            if (!IsSupported) return Ule_Status.Status_SDK_UNSUPPORT_DEVICE;
            Color c = Color.FromArgb(newColor);
            if (newColor != Ule_Const.UNDEFINED_VALUE) PatriotNativeMethods.SetRGB(channels, c.R, c.G, c.B);
            PatriotNativeMethods.SetPattern((byte)ToPatriot(effectMode), (byte)newSpeed);
            return Ule_Status.Ule_SUCCESS;
        }

        public uint DarkOff() => SetLedEffect(UleLightingEffectModes.Off, 0, 0, 0);

        static PatriotLedMode ToPatriot(UleLightingEffectModes mode)
        {
            switch (mode)
            {
                case UleLightingEffectModes.Off: return PatriotLedMode.DarkOff;
                case UleLightingEffectModes.Breath: return PatriotLedMode.Breath;
                case UleLightingEffectModes.Cycle: return PatriotLedMode.ColorCycle;
                case UleLightingEffectModes.Flash: return PatriotLedMode.Flash;
                case UleLightingEffectModes.DFlash: return PatriotLedMode.DFlash;
                default: return PatriotLedMode.Static;
            }
        }
    }
}

namespace Norrano.ULightingEffects.Devices.Patriot.MemoryUHModule
{
    /// <summary>Patriot UH modules through MSIO64_UH.dll: one SetGAEffect call with the PatriotLedModeUH
    /// code, the brightness as its maximum and the speed as its first time.</summary>
    public class PatriotMemoryDeviceUH : IUleDevice
    {
        public bool IsSupported { get; }
        public UleMemDeviceVendor Vendor { get; }
        public UleDeviceTypes Type { get; }
        public string Manufacturer { get; } = string.Empty;

        public PatriotMemoryDeviceUH(List<UleRamModuleInformation> ramInfos)
        {
            try { IsSupported = PatriotNativeMethodsUH.InitializeSMB(IntPtr.Zero) && PatriotNativeMethodsUH.CheckSPD() != 0; }
            catch (Exception ex) { LogFile.wrLog("PatriotUH.InitializeSMB get exception:" + ex.Message, true); }
            if (IsSupported) { Vendor = UleMemDeviceVendor.Patriot_UH; Manufacturer = "Patriot"; Type = UleDeviceTypes.MemoryModule; }
        }

        public uint SetLedEffect(UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed)
        {
            if (!IsSupported) return Ule_Status.Status_SDK_UNSUPPORT_DEVICE;
            PatriotNativeMethodsUH.SetGAEffect(0, (byte)ToPatriotUH(effectMode), (byte)newBrightness, 0, (uint)newColor, (ushort)newSpeed, 0, 0, 0, 0);
            return Ule_Status.Ule_SUCCESS;
        }

        public uint DarkOff() => SetLedEffect(UleLightingEffectModes.Off, 0, 0, 0);

        static PatriotLedModeUH ToPatriotUH(UleLightingEffectModes mode)
        {
            switch (mode)
            {
                case UleLightingEffectModes.Off: return PatriotLedModeUH.OFF;
                case UleLightingEffectModes.Breath: return PatriotLedModeUH.Pulse;
                case UleLightingEffectModes.Cycle: return PatriotLedModeUH.ColorCycle;
                case UleLightingEffectModes.Flash: return PatriotLedModeUH.Flash;
                case UleLightingEffectModes.DFlash: return PatriotLedModeUH.DFlash;
                default: return PatriotLedModeUH.Static;
            }
        }
    }
}

namespace Norrano.ULightingEffects.Devices.Corsair.MemoryModule
{
    public class CorsairMemoryDevice : SmbLedDevice
    {
        public CorsairMemoryDevice(MemorySPDDumpFile spd, UleMcuTypes mcu, UleMBIdentifyNumber mb, bool isSkx) : base(UleMemDeviceVendor.Corsair, "Corsair", UleDeviceTypes.MemoryModule, 0x43, Range(0xB0, 8)) { }
    }
}

namespace Norrano.ULightingEffects.Devices.Norrano.MemoryModule.UseIT8295
{
    /// <summary>IT8295 on the board driving the memory LEDs, at 0xD0, id 0x95.</summary>
    public class DDRUseIT8295 : SmbLedDevice
    {
        public DDRUseIT8295(MemorySPDDumpFile spd, List<UleRamModuleInformation> ramInfos, UleMcuTypes mcu, uint fwVer, bool isSkx) : base(UleMemDeviceVendor.Use_IT8295, "Norrano", UleDeviceTypes.MemoryModule, 0x95, 0xD0) { }
    }
}

namespace Norrano.ULightingEffects.Devices.Norrano.MemoryModule.UseIT8232
{
    public class DDRUseIT8232 : SmbLedDevice
    {
        public DDRUseIT8232(MemorySPDDumpFile spd, List<UleRamModuleInformation> ramInfos, UleMcuTypes mcu, uint fwVer, bool isSkx) : base(UleMemDeviceVendor.Use_IT8232, "Norrano", UleDeviceTypes.MemoryModule, 0x32, 0xD2) { }
    }
}

namespace Norrano.ULightingEffects.Devices.Kingston.MemoryModule
{
    /// <summary>Kingston modules of either DDR generation, driven through the V5 register protocol.</summary>
    public class KingstonMemoryDevice : KingstonMemoryDeviceV5
    {
        public KingstonMemoryDevice(MemorySPDDumpFile spd, UleMcuTypes mcu, uint fwVer, bool isSkx, bool isDdr5) : base(spd, mcu, fwVer, isSkx) { }
    }
}

// The LED controllers of ENE/Phison disks and of the AverMedia devices, each at one SMBus address.
namespace Norrano.ULightingEffects.Devices.ENE.DiskModule
{
    public class EneDiskDevice : SmbLedDevice { public EneDiskDevice() : base(UleMemDeviceVendor.ENE, "ENE", UleDeviceTypes.SSDModuleM2, 0x44, 0xCC) { Vendor4Disk = UleDiskDeviceVendor.ENE; } }
}

namespace Norrano.ULightingEffects.Devices.Phison.DiskModule
{
    public class PhisonDiskDevice : SmbLedDevice
    {
        public PhisonDiskDevice() : base(UleMemDeviceVendor.Unknown, "Phison", UleDeviceTypes.SSDModuleM2, 0x48, 0xCE) { Vendor4Disk = UleDiskDeviceVendor.Phison; }

        /// <summary>PhisonLedMode codes, mapped as the ENE misc devices map their modes of the same names.</summary>
        protected override byte Code(UleLightingEffectModes mode)
        {
            switch (mode)
            {
                case UleLightingEffectModes.Off: return (byte)PhisonLedMode.OFF;
                case UleLightingEffectModes.Breath: return (byte)PhisonLedMode.Breath;
                case UleLightingEffectModes.Flash: return (byte)PhisonLedMode.Flash;
                case UleLightingEffectModes.DFlash: return (byte)PhisonLedMode.DoubleFlash;
                case UleLightingEffectModes.Cycle: return (byte)PhisonLedMode.Auto;
                case UleLightingEffectModes.Rainbow: return (byte)PhisonLedMode.Wave;
                default: return (byte)PhisonLedMode.Still;
            }
        }
    }
}

namespace Norrano.ULightingEffects.Devices.AverMedia
{
    public class AddonCard : SmbLedDevice { public AddonCard() : base(UleMemDeviceVendor.Unknown, "AverMedia", UleDeviceTypes.AverMedia, 0x41, 0x90) { AvDeviceType = UleAverMediaDevice.Addon_Card; } }
    public class VideoCaptureBox : SmbLedDevice { public VideoCaptureBox() : base(UleMemDeviceVendor.Unknown, "AverMedia", UleDeviceTypes.AverMedia, 0x42, 0x92) { AvDeviceType = UleAverMediaDevice.Video_Capture_Box; } }
}

namespace OsdEnLedUtil { }
namespace NorranoServiceLibrary { }
