// The program's own SPD reader, WMI memory type, disk finder, timing tables and effect configs that
// the first commit names but does not hold.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using Norrano.ULightingEffects.Utilities;

namespace Norrano.ULightingEffects.Metadata.SPD
{
    public class MemorySPDInfo
    {
        public int Slot { get; set; }
        public string Manufacture { get; set; }
        public string PartNumber { get; set; } = string.Empty;
        /// <summary>"DDR 4" or "DDR 5", from SPD byte 2.</summary>
        public string Type { get; set; } = string.Empty;
        public byte X243 { get; set; }
        public byte X244 { get; set; }
    }

    /// <summary>SPD contents of every populated slot, read once over SMBus (EEPROMs at 0xA0..0xAE).</summary>
    public class MemorySPDDumpFile
    {
        static MemorySPDDumpFile instance;
        static readonly Dictionary<int, string> Jedec = new Dictionary<int, string>
        { { 0x0198, "Kingston" }, { 0x029E, "Corsair" }, { 0x04CD, "G.Skill" }, { 0x0502, "Patriot Memory (PDP Systems)" }, { 0x0892, "Galaxy Microsystems" } };

        public List<MemorySPDInfo> SPDInfos { get; } = new List<MemorySPDInfo>();
        public SMBIOSMemoryTypes MemoryType { get; private set; }

        public static MemorySPDDumpFile CreateInstance(SMBIOSMemoryTypes memoryType)
        {
            if (instance == null) { instance = new MemorySPDDumpFile { MemoryType = memoryType }; instance.Read(); }
            return instance;
        }

        public static void ReleaseInstance() { instance = null; }

        static byte Byte(byte addr, int offset)
        {
            byte v = 0;
            InvkSMBCtrl.SMB_SendByte((byte)(offset < 256 ? 0x6C : 0x6E), 0);
            InvkSMBCtrl.SMB_ReadByte(addr, (byte)offset, ref v);
            return v;
        }

        void Read()
        {
            for (int slot = 0; slot < 8; slot++)
            {
                byte addr = (byte)(0xA0 + 2 * slot), type = 0;
                InvkSMBCtrl.SMB_SendByte(0x6C, 0);
                if (InvkSMBCtrl.SMB_ReadByte(addr, 2, ref type) != EccConstants.Err_Success) continue;
                var pn = new StringBuilder();
                for (int i = 329; i < 349; i++) pn.Append((char)Byte(addr, i));
                int id = (Byte(addr, 320) & 0x7F) << 8 | Byte(addr, 321);
                SPDInfos.Add(new MemorySPDInfo
                {
                    Slot = slot,
                    Manufacture = Jedec.TryGetValue(id, out var name) ? name : "UNKNOWN",
                    PartNumber = pn.ToString().Trim(),
                    Type = type == 0x0C ? "DDR 4" : type == 0x12 ? "DDR 5" : string.Empty,
                    X243 = Byte(addr, 243),
                    X244 = Byte(addr, 244)
                });
            }
        }
    }

    /// <summary>SMBIOS memory type of the installed modules (Win32_PhysicalMemory); Unknown where WMI is absent.</summary>
    public class WmiPhysicalMemory
    {
        static WmiPhysicalMemory instance;
        public static WmiPhysicalMemory Instance => instance ?? (instance = new WmiPhysicalMemory());
        public SMBIOSMemoryTypes MemoryType { get; private set; } = SMBIOSMemoryTypes.Unknown;

        WmiPhysicalMemory()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;
            try
            {
                using (var s = new System.Management.ManagementObjectSearcher("SELECT SMBIOSMemoryType FROM Win32_PhysicalMemory"))
                    foreach (var o in s.Get()) { MemoryType = (SMBIOSMemoryTypes)Convert.ToInt32(o["SMBIOSMemoryType"]); break; }
            }
            catch (Exception ex) { LogFile.wrLog("WmiPhysicalMemory: " + ex.Message); }
        }
    }
}

namespace Norrano.ULightingEffects.Metadata.Disk
{
    [Flags] public enum McuVendors { None = 0, ENE = 1, Patriot = 2, Phison = 4 }

    public class DiskDriveBriefInfo
    {
        public string Model { get; set; }
        public McuVendors MCUVendor { get; set; }
    }

    /// <summary>Lists disk drives (Win32_DiskDrive; DiskDriveStandIn where WMI is absent) whose model names an LED controller vendor.</summary>
    public class DiskDriveFinder
    {
        public static DiskDriveFinder Instance { get; } = new DiskDriveFinder();
        public void Find(McuVendors vendors, ref List<DiskDriveBriefInfo> drives)
        {
            foreach (string m in Models())
            {
                string model = m.ToUpper();
                McuVendors v = model.Contains("PATRIOT") ? McuVendors.Patriot : model.Contains("PHISON") ? McuVendors.Phison : model.Contains("ENE") ? McuVendors.ENE : McuVendors.None;
                if ((v & vendors) != 0) drives.Add(new DiskDriveBriefInfo { Model = model, MCUVendor = v });
            }
        }

        static List<string> Models()
        {
            var models = new List<string>();
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return DiskDriveStandIn.Models();
            try
            {
                using (var s = new System.Management.ManagementObjectSearcher("SELECT Model FROM Win32_DiskDrive"))
                    foreach (var o in s.Get()) models.Add(Convert.ToString(o["Model"]));
            }
            catch (Exception ex) { LogFile.wrLog("DiskDriveFinder: " + ex.Message); }
            return models;
        }
    }
}

namespace Norrano.ULightingEffects.LED_V4
{
    public class KingstonMcuSAddrInfos
    {
        public byte bMcuSlaveAddress { get; set; }
        public bool bIsActive { get; set; }
        public KingstonMcuSAddrInfos(byte addr, bool active) { bMcuSlaveAddress = addr; bIsActive = active; }
    }
}

namespace Norrano.ULightingEffects.Utilities
{
    /// <summary>Effect timing tables, one row per speed level (0 fastest .. 10).</summary>
    public static class LEDTiming
    {
        static T[,] Rows<T>(int cols, Func<int, int, T> f) { var t = new T[11, cols]; for (int r = 0; r < 11; r++) for (int c = 0; c < cols; c++) t[r, c] = f(r, c); return t; }
        /// <summary>[on ms, off ms, loop ms]</summary>
        public static readonly int[,] FlashTiming = Rows(3, (s, c) => c == 2 ? 1000 + 200 * s : 100 + 20 * s);
        public static readonly int[,] DFlashTiming = Rows(3, (s, c) => c == 2 ? 1200 + 200 * s : 80 + 20 * s);
        public static readonly int[,] DDR_FlashTiming = FlashTiming, DDR_DFlashTiming = DFlashTiming, SSD_FlashTiming = FlashTiming;
        /// <summary>[full cycle ms, colour change ms]</summary>
        public static readonly int[,] Mem_CycleTiming = Rows(2, (s, c) => c == 0 ? 3000 + 600 * s : 2400 + 500 * s);
        public static readonly int[] ENE_PCIE_PluseTiming = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        public static readonly byte[] SpeedTimingKsD5 = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
        public static readonly byte[,] KsD5BreathTiming = Rows(5, (s, c) => (byte)(5 + 5 * s + c));
        public static readonly byte[,] KsD5FlashTiming = Rows(5, (s, c) => (byte)(2 + 3 * s + c));
        public static readonly byte[,] KsD5CycleTiming = Rows(4, (s, c) => (byte)(10 + 10 * s + c));
        public static readonly byte[,] KsD5BreathBrightness = Rows(3, (s, c) => (byte)Math.Min(100, 10 * s + 5 * c));
        /// <summary>Seven colours, R G B each.</summary>
        public static readonly byte[] KsD5CycleColor = { 255, 0, 0, 255, 127, 0, 255, 255, 0, 0, 255, 0, 0, 0, 255, 75, 0, 130, 148, 0, 211 };
    }
}

namespace Norrano.ULightingEffects.Drawing
{
    /// <summary>Converts (Convert.ToUInt32) to its packed 0xFFRRGGBB value, as the effect threads read it.</summary>
    public class LedColor : IConvertible
    {
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public LedColor(Color c) { Red = c.R; Green = c.G; Blue = c.B; }

        public uint ToUInt32(IFormatProvider provider) => 0xFF000000u | (uint)(Red << 16 | Green << 8 | Blue);
        public TypeCode GetTypeCode() => TypeCode.Object;
        bool IConvertible.ToBoolean(IFormatProvider provider) => throw new InvalidCastException();
        byte IConvertible.ToByte(IFormatProvider provider) => throw new InvalidCastException();
        char IConvertible.ToChar(IFormatProvider provider) => throw new InvalidCastException();
        DateTime IConvertible.ToDateTime(IFormatProvider provider) => throw new InvalidCastException();
        decimal IConvertible.ToDecimal(IFormatProvider provider) => throw new InvalidCastException();
        double IConvertible.ToDouble(IFormatProvider provider) => throw new InvalidCastException();
        short IConvertible.ToInt16(IFormatProvider provider) => throw new InvalidCastException();
        int IConvertible.ToInt32(IFormatProvider provider) => throw new InvalidCastException();
        long IConvertible.ToInt64(IFormatProvider provider) => throw new InvalidCastException();
        sbyte IConvertible.ToSByte(IFormatProvider provider) => throw new InvalidCastException();
        float IConvertible.ToSingle(IFormatProvider provider) => throw new InvalidCastException();
        string IConvertible.ToString(IFormatProvider provider) => throw new InvalidCastException();
        object IConvertible.ToType(Type conversionType, IFormatProvider provider) => throw new InvalidCastException();
        ushort IConvertible.ToUInt16(IFormatProvider provider) => throw new InvalidCastException();
        ulong IConvertible.ToUInt64(IFormatProvider provider) => throw new InvalidCastException();
    }

    public static class ColorUtil
    {
        /// <summary>h in degrees 0..360, s and l 0..1.</summary>
        public static void RGB2HSL(Color c, out double h, out double s, out double l)
        {
            h = c.GetHue(); s = c.GetSaturation(); l = c.GetBrightness();
        }

        public static Color HSL2RGB(double h, double s, double l)
        {
            double q = l < 0.5 ? l * (1 + s) : l + s - l * s, p = 2 * l - q;
            Func<double, int> ch = t =>
            {
                t = (t % 1 + 1) % 1;
                double v = t < 1 / 6.0 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2 / 3.0 ? p + (q - p) * (2 / 3.0 - t) * 6 : p;
                return (int)Math.Round(Math.Max(0, Math.Min(1, v)) * 255);
            };
            return Color.FromArgb(ch(h / 360 + 1 / 3.0), ch(h / 360), ch(h / 360 - 1 / 3.0));
        }
    }

    /// <summary>Walks the hue circle: each GetColor returns the colour at the current hue, then steps on.</summary>
    public class HSLObject
    {
        double hue, light; int step;
        /// <summary>brightness 0..9 sets the lightness up to 0.5; step is the hue step in degrees.</summary>
        public void Init_Obj(double startHue, uint brightness, int hueStep) { hue = startHue % 360; light = 0.5 * Math.Min(brightness, 9u) / 9; step = hueStep; }
        public Color GetColor() { Color c = ColorUtil.HSL2RGB(hue, 1, light); hue = (hue + step) % 360; return c; }
    }
}

namespace Norrano.ULightingEffects
{
    public class UleLedEffectConfig
    {
        public int Speed { get; set; }
        public Drawing.LedColor LedColor { get; set; }
        public int Brightness { get; set; }
        public UleLedEffectConfig(int speed, Color color, int brightness) { Speed = speed; LedColor = new Drawing.LedColor(color); Brightness = brightness; }
    }

    public class UleThreadEffectConfig
    {
        public Thread gModeLedEffThd { get; set; }
        public int spLevel { get; set; }
        public bool IsDoubleFlash { get; set; }
    }
}
