// Stand-ins for outside code the 007 part calls: the Corsair DCS SDK and the Corsair iCUE V4 SDK
// (Native namespaces), the ENE PCIe SSD LED library, the Apacer DRAM library, the Nuvoton DRAM LED
// library, the Win32_DiskDrive list, the OsdEnLedUtil result codes, and ServiceLibrary names. Each
// emulates its devices in memory: written colours are kept and read back by the calls that report
// state. Compiled into Norrano.ULightingEffects.dll.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace OsdEnLedUtil
{
    public enum OSDResult : uint { OSD_Success = 0, OSD_Not_Support = 4317 }
}

namespace NorranoServiceLibrary { }

namespace Norrano.ULightingEffects.Devices.CorsairDCS.Native
{
    public enum CDCSError { CDCSE_Success = 0, CDCSE_NotConnected = 1, CDCSE_InvalidArguments = 2, CDCSE_DeviceNotFound = 3 }
    [StructLayout(LayoutKind.Sequential)] public struct CDCSDeviceInfo { public int devId; public int ledCount; }
    [StructLayout(LayoutKind.Sequential)] public struct CDCSLedPoint { public int LedId; public double x, y; }
    [StructLayout(LayoutKind.Sequential)] public struct CDCSRectangle { public double x, y, width, height; }
    [StructLayout(LayoutKind.Sequential)]
    public struct CDCSColor
    {
        public byte r, g, b, a;
        public CDCSColor(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct CDCSLedColor
    {
        public int LedId; public CDCSColor color;
        public CDCSLedColor(int ledId, CDCSColor color) { LedId = ledId; this.color = color; }
    }
    public delegate CDCSError ApiWithSizeDelegate<T>(uint size, T[] data, ref uint count) where T : struct;

    /// <summary>Emulated DCS service: two Corsair DRAM modules of 10 LEDs each.</summary>
    public static class CDCSNativeMethods
    {
        const int Modules = 2, Leds = 10;
        static bool connected;
        public static readonly CDCSColor[,] LedState = new CDCSColor[Modules, Leds];
        public static CDCSError CDCSConnect() { connected = true; return CDCSError.CDCSE_Success; }
        public static CDCSError CDCSDisconnect() { connected = false; return CDCSError.CDCSE_Success; }
        public static CDCSError CDCSGetDeviceInfos(uint max, CDCSDeviceInfo[] infos, ref uint count)
        {
            if (!connected) return CDCSError.CDCSE_NotConnected;
            count = (uint)Math.Min(max, Modules);
            for (int i = 0; i < count; i++) infos[i] = new CDCSDeviceInfo { devId = i + 1, ledCount = Leds };
            return CDCSError.CDCSE_Success;
        }
        public static CDCSError CDCSGetDeviceName(int devId, uint size, StringBuilder name, ref uint actSize)
        {
            string n = "CORSAIR DRAM " + devId;
            actSize = (uint)n.Length + 1;
            if (size >= actSize) name.Append(n);
            return devId >= 1 && devId <= Modules ? CDCSError.CDCSE_Success : CDCSError.CDCSE_DeviceNotFound;
        }
        public static CDCSError CDCSGetGeometryInfo(int devId, ref CDCSRectangle bound, uint size, CDCSLedPoint[] leds, ref uint actSize)
        {
            if (devId < 1 || devId > Modules) return CDCSError.CDCSE_DeviceNotFound;
            actSize = (uint)Math.Min(size, Leds);
            for (int i = 0; i < actSize; i++) leds[i] = new CDCSLedPoint { LedId = i, x = i };
            bound = new CDCSRectangle { width = Leds, height = 1 };
            return CDCSError.CDCSE_Success;
        }
        public static CDCSError CDCSSetLedColors(int devId, uint count, IntPtr colors)
        {
            if (!connected) return CDCSError.CDCSE_NotConnected;
            if (devId < 1 || devId > Modules) return CDCSError.CDCSE_DeviceNotFound;
            int sz = Marshal.SizeOf(typeof(CDCSLedColor));
            for (int i = 0; i < count; i++)
            {
                var c = (CDCSLedColor)Marshal.PtrToStructure(colors + i * sz, typeof(CDCSLedColor));
                if (c.LedId >= 0 && c.LedId < Leds) LedState[devId - 1, c.LedId] = c.color;
            }
            return CDCSError.CDCSE_Success;
        }
    }
}

namespace Norrano.ULightingEffects.Devices.CorsairV4.Native
{
    [Flags]
    public enum CorsairDeviceType
    {
        Unknown = 0, Keyboard = 1, Mouse = 2, Mousemat = 4, Headset = 8, HeadsetStand = 16, FanLedController = 32, LedController = 64,
        MemoryModule = 128, Cooler = 256, Motherboard = 512, GraphicsCard = 1024, Touchbar = 2048, All = 0xFFFFFFF
    }

    public class NmCorsairDeviceInfo
    {
        public CorsairDeviceType type; public string id; public string serial; public string model; public int ledCount;
    }

    /// <summary>Emulated iCUE V4 session: a keyboard (12 LEDs) and a DRAM module (10 LEDs).</summary>
    public static class CorsairV4Sdk
    {
        public const string ServerHostVersion = "4.0.84";
        public static bool Connected { get; private set; }
        static readonly NmCorsairDeviceInfo[] devices =
        {
            new NmCorsairDeviceInfo { type = CorsairDeviceType.Keyboard, id = "{kbd-1}", model = "K70 RGB", ledCount = 12 },
            new NmCorsairDeviceInfo { type = CorsairDeviceType.MemoryModule, id = "{dram-1}", model = "VENGEANCE RGB", ledCount = 10 },
        };
        public static readonly System.Collections.Concurrent.ConcurrentDictionary<string, int[]> LedColors = new System.Collections.Concurrent.ConcurrentDictionary<string, int[]>();
        public static int CorsairConnect() { Connected = true; return 0; }
        public static void CorsairDisconnect() { Connected = false; }
        public static List<NmCorsairDeviceInfo> CorsairGetDevices(CorsairDeviceType filter)
        {
            var list = new List<NmCorsairDeviceInfo>();
            if (Connected) foreach (var d in devices) if ((d.type & filter) != 0) list.Add(d);
            return list;
        }
        public static int CorsairSetLedColors(string deviceId, int[] argb)
        {
            if (!Connected) return 1;
            LedColors[deviceId] = (int[])argb.Clone();
            return 0;
        }
    }
}

namespace Norrano.ULightingEffects.Devices.Corsair.Structure
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CorsairProtocolDetails
    {
        public IntPtr sdkVersion, serverVersion;
        public int sdkProtocolVersion, serverProtocolVersion;
        public byte breakingChanges;
    }
}

namespace Norrano.ULightingEffects.Devices.ENE
{
    /// <summary>Emulated ENE AAC PCIe SSD LED library: one ENE-controlled SSD.</summary>
    public static class EneNativeMethods
    {
        /// <summary>Last mode per device: mode, R, G, B, speed, brightness.</summary>
        public static readonly int[][] DeviceState = { new int[6] };
        public static int MiscellaneousDeviceCheck(int vendor) => vendor == (int)UleMiscDeviceVendor.ENE ? 1 : 0;
        public static bool AAC_PCIeSSD_GetArrayListIndex(ref int d1, ref int d2, ref int d3) { d1 = d2 = d3 = -1; return true; }
        public static int AAC_PCIeSSD_SetMode(int mode, int r, int g, int b, int speed, int brightness)
        {
            for (int i = 0; i < DeviceState.Length; i++) AAC_PCIeSSD_SetDeviceMode(i, mode, r, g, b, speed, brightness);
            return 1;
        }
        public static int AAC_PCIeSSD_SetDeviceMode(int device, int mode, int r, int g, int b, int speed, int brightness)
        {
            if (device < 0 || device >= DeviceState.Length) return 0;
            DeviceState[device] = new[] { mode, r, g, b, speed, brightness };
            return 1;
        }
    }
}

namespace Norrano.ULightingEffects.Devices.Apacer
{
    /// <summary>Apacer DRAM library with no Apacer module present: every call reports failure.</summary>
    public static class ApacerNativeMethods
    {
        public static uint Apacer_DLL_function(byte cmd, byte mode, byte speed, byte r, byte g, byte b) => 1;
    }
}

namespace Norrano.ULightingEffects.Devices.NuvoTon.MemoryModule
{
    /// <summary>Nuvoton DRAM LED library: its modules answer when ULE_SMB_MODULES=nuvoton, keeping the last
    /// effect (driver mode, colour, speed) and the per-LED colours (0x00BBGGRR) of a block write.</summary>
    public static class NuvotonNativeMethods
    {
        public static int Mode = -1, Red, Green, Blue, Speed;
        public static int[] Leds = new int[0];
        public static string State => $"mode={Mode} rgb={Red:X2}{Green:X2}{Blue:X2} speed={Speed} leds={string.Join(",", Array.ConvertAll(Leds, c => c.ToString("X6")))}";
        public static int Init() => Environment.GetEnvironmentVariable("ULE_SMB_MODULES") == "nuvoton" ? 0 : 1;
        public static int SetOff() { Mode = 0xFE; Red = Green = Blue = 0; Leds = new int[Leds.Length]; return Init(); }
        public static int SetEffect_block_offset(int mode, IntPtr colors, int count)
        {
            Mode = mode; Leds = new int[count];
            Marshal.Copy(colors, Leds, 0, count);
            return Init();
        }
        public static int SetEffect_RGB_SP(int mode, int r, int g, int b, int speed) { Mode = mode; Red = r; Green = g; Blue = b; Speed = speed; return Init(); }
    }
}

namespace Norrano.ULightingEffects.Metadata.Disk
{
    /// <summary>Stands in for the Win32_DiskDrive list off Windows: one drive for each of ene-disk and
    /// phison-disk named in ULE_MISC_DEVICES (their LED controllers sit on the emulated SMBus).</summary>
    public static class DiskDriveStandIn
    {
        public static List<string> Models()
        {
            string m = Environment.GetEnvironmentVariable("ULE_MISC_DEVICES") ?? "";
            var list = new List<string>();
            if (m.Contains("ene-disk")) list.Add("ENE NVMe SSD 512GB");
            if (m.Contains("phison-disk")) list.Add("PHISON NVMe SSD 1TB");
            return list;
        }
    }
}
