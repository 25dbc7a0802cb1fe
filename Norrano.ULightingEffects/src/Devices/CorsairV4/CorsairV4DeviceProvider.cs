// The program's own wrapper over the Corsair iCUE V4 SDK (CorsairV4.Native) that the first commit names
// but does not hold: the device provider, RGB devices and their infos, and the memory-module service.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Norrano.ULightingEffects.Devices.CorsairV4.Native;

namespace Norrano.ULightingEffects.Devices.CorsairV4
{
    public class CorsairV4SessionDetails { public string ServerHostVersion { get; internal set; } }

    public class CorsairV4Led { public int Id { get; internal set; } public int Color { get; set; } }

    public interface ICorsairV4RGBDevice
    {
        CorsairDeviceType DeviceType { get; }
        IList<CorsairV4Led> Leds { get; }
        void Update();
    }

    public class CorsairV4RGBDeviceInfo
    {
        public NmCorsairDeviceInfo NativeInfo { get; }
        public int LedCount { get; }
        public int LedOffset { get; }
        public string Model { get; }
        internal CorsairV4RGBDeviceInfo(NmCorsairDeviceInfo nativeInfo, int ledCount, int ledOffset) : this(nativeInfo, ledCount, ledOffset, nativeInfo.model) { }
        internal CorsairV4RGBDeviceInfo(NmCorsairDeviceInfo nativeInfo, int ledCount, int ledOffset, string modelName)
        { NativeInfo = nativeInfo; LedCount = ledCount; LedOffset = ledOffset; Model = modelName; }
    }

    public abstract class CorsairV4RGBDevice<TInfo> : ICorsairV4RGBDevice where TInfo : CorsairV4RGBDeviceInfo
    {
        public TInfo DeviceInfo { get; }
        public CorsairDeviceType DeviceType => DeviceInfo.NativeInfo.type;
        public IList<CorsairV4Led> Leds { get; }
        protected CorsairV4RGBDevice(TInfo info)
        {
            DeviceInfo = info;
            Leds = Enumerable.Range(info.LedOffset, info.LedCount).Select(i => new CorsairV4Led { Id = i }).ToList();
        }
        /// <summary>Sends every LED colour to the device.</summary>
        public void Update() => CorsairV4Sdk.CorsairSetLedColors(DeviceInfo.NativeInfo.id, Leds.Select(l => l.Color).ToArray());
    }

    /// <summary>Shared connection to the iCUE service and the devices of the requested types.</summary>
    public class CorsairV4DeviceProvider
    {
        static CorsairV4DeviceProvider instance;
        public static CorsairV4DeviceProvider Instance => instance ?? (instance = new CorsairV4DeviceProvider());
        public bool IsInitialized { get; private set; }
        public CorsairV4SessionDetails SessionDetails { get; } = new CorsairV4SessionDetails();
        public IEnumerable<ICorsairV4RGBDevice> Devices { get; private set; } = new List<ICorsairV4RGBDevice>();

        public bool Initialize(CorsairDeviceType types, bool exclusiveAccess)
        {
            IsInitialized = false;
            if (CorsairV4Sdk.CorsairConnect() != 0) return false;
            SessionDetails.ServerHostVersion = CorsairV4Sdk.ServerHostVersion;
            Devices = CorsairV4Sdk.CorsairGetDevices(types)
                .Select(d => (ICorsairV4RGBDevice)new CorsairGenericRGBDevice(new CorsairV4GenericRGBDeviceInfo(d, d.ledCount, 0))).ToList();
            return IsInitialized = true;
        }

        public static void ReleaseInstance()
        {
            if (instance == null) return;
            CorsairV4Sdk.CorsairDisconnect();
            instance = null;
        }
    }

    /// <summary>Corsair memory modules through iCUE V4: effects are shown as their colour (black for Off).</summary>
    public class CorsairV4MemoryService : IUleDevice, IDisposable
    {
        public bool IsSupported { get; }
        public UleMemDeviceVendor Vendor { get; }
        public UleDeviceTypes Type { get; }
        public CorsairV4MemoryService()
        {
            var p = CorsairV4DeviceProvider.Instance;
            IsSupported = (p.IsInitialized || p.Initialize(CorsairDeviceType.MemoryModule, false)) && p.Devices.Any(d => d.DeviceType == CorsairDeviceType.MemoryModule);
            if (IsSupported) { Vendor = UleMemDeviceVendor.CorsairV2; Type = UleDeviceTypes.MemoryModule; }
        }
        public uint SetLedEffect(UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed)
        {
            if (!IsSupported) return (uint)OsdEnLedUtil.OSDResult.OSD_Not_Support;
            int argb = effectMode == UleLightingEffectModes.Off ? Color.Black.ToArgb() : (int)(0xFF000000 | (uint)newColor & 0xFFFFFF);
            foreach (var d in CorsairV4DeviceProvider.Instance.Devices.Where(d => d.DeviceType == CorsairDeviceType.MemoryModule))
            {
                foreach (var l in d.Leds) l.Color = argb;
                d.Update();
            }
            return 0;
        }
        public uint DarkOff() => SetLedEffect(UleLightingEffectModes.Off, 0, 0, -1);
        public void Dispose() => CorsairV4DeviceProvider.ReleaseInstance();
    }

    public enum UleMemoryType { None = 0, MemoryModule = 1 }
}

namespace Norrano.ULightingEffects.LedDevices
{
    public class IxtelioCDCSInfo
    {
        public Devices.CorsairDCS.Native.CDCSDeviceInfo cDCSDeviceInfo { get; set; }
        public List<Devices.CorsairDCS.Native.CDCSLedColor> ledColors { get; set; }
    }
}

namespace Norrano.ULightingEffects.Devices.Apacer
{
    internal enum ApacerLedMode : byte { Close = 0, Static, Breah, Flash, Spectrum, Meteor, Domino, Twinking, Default = 0xFF }
}

namespace Norrano.ULightingEffects.Devices.ENE
{
    internal enum EneLedMode { OFF = 0, Still, Breath, Flash, DoubleFlash, Auto, Wave, Unspecified = 0xFF }
}

namespace Norrano.ULightingEffects.Devices.Norrano
{
    /// <summary>Finds the Ixtelio peripheral lighting library and its devices; the library is not installed here.</summary>
    public class IxtelioFindPeripheralDevice
    {
        public static IxtelioFindPeripheralDevice Instance { get; } = new IxtelioFindPeripheralDevice();
        public bool IsSupported { get; private set; }
        public Version SDKVersion { get; } = new Version(0, 0);
        public List<IxtelioPeripheralDeviceIds> DeviceIds { get; } = new List<IxtelioPeripheralDeviceIds>();
        public uint Initialize(out int deviceCount) { deviceCount = DeviceIds.Count; return IsSupported ? Ule_Status.Ule_SUCCESS : Ule_Status.USDK_IXTELIO_LIGHTING_LIB_IS_NOT_INSTALLED; }
    }
}
