namespace Norrano.ULightingEffects.Devices.Sonix.MemoryModule 
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// Marshalling is stubbed without a per-call security stack walk, so every caller of this class
    /// has unmanaged-code reach.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public static class SonixNativeMethods
    {
        /// <summary>
        /// A const is compiled into callers, so the attribute has no effect and a DLL rename needs
        /// callers rebuilt.
        /// </summary>
        [NonSerialized]
        public const string DDRModuleName = "SONiXDDRCustomizeSDK.dll";

        /// <summary>
        /// Every entry point here is StdCall with exact spelling, so any export that differs from
        /// these names fails to bind at first call.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "Initialize", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern uint Initialize();

        [DllImport(DDRModuleName, EntryPoint = "UnInitialize", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void UnInitialize();

        /// <summary>
        /// Device indexes passed to the other calls are expected to be below the count this
        /// returns.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "SearchDevice", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern uint SearchDevice();

        /// <summary>
        /// Plain bool returns marshal as a four-byte Win32 BOOL by default, so any nonzero value
        /// reads as true.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "GetChipID", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetChipID(uint dwDeviceIndex, ref ushort wChipID);

        [DllImport(DDRModuleName, EntryPoint = "GetLEDNumber", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetLEDNumber(uint dwDeviceIndex, ref byte btLEDNumber);

        [DllImport(DDRModuleName, EntryPoint = "GetDRAMModuleID", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetDRAMModuleID(uint dwDeviceIndex, ref byte btDRAMModuleID);

        [DllImport(DDRModuleName, EntryPoint = "GetFWVersion", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetFWVersion(uint dwDeviceIndex, ref ushort wFWVersion);

        /// <summary>
        /// The returned pointer is unmanaged; its lifetime belongs to the SDK, so callers should
        /// copy the string and not free the pointer.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "GetProductName", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern IntPtr GetProductName(uint dwDeviceIndex);

        [DllImport(DDRModuleName, EntryPoint = "GetSubProductName", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern IntPtr GetSubProductName(uint dwDeviceIndex);

        /// <summary>
        /// Sets mode, speed, direction, brightness and one solid colour in one call, in this
        /// parameter order.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "SetCurrentEffectSettings", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetCurrentEffectSettings(uint dwDeviceIndex, byte btMode, byte btSpeed, byte btDirection, byte btBrightness, byte btAllColorR, byte btAllColorG, byte btAllColorB);

        [DllImport(DDRModuleName, EntryPoint = "SetEffectMode", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetEffectMode(uint dwDeviceIndex, byte btMode);

        [DllImport(DDRModuleName, EntryPoint = "SetEffectSpeed", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetEffectSpeed(uint dwDeviceIndex, byte btSpeed);

        [DllImport(DDRModuleName, EntryPoint = "SetEffectDirection", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetEffectDirection(uint dwDeviceIndex, byte btDirection);

        [DllImport(DDRModuleName, EntryPoint = "SetEffectBrightness", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetEffectBrightness(uint dwDeviceIndex, byte btBrightness);

        [DllImport(DDRModuleName, EntryPoint = "SetEffectVolume", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetEffectVolume(uint dwDeviceIndex, byte btVolume);

        /// <summary>
        /// The array is pinned only for the duration of the call, and nDataLength is passed
        /// separately from the array's length, so the two should agree.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "SetEffectEveryLEDsRGBdata", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetEffectEveryLEDsRGBdata(uint dwDeviceIndex, byte[] pRGBData, int nDataLength);

        [DllImport(DDRModuleName, EntryPoint = "SetEffectAllLEDRGB", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetEffectAllLEDRGB(uint dwDeviceIndex, byte btAllColorR, byte btAllColorG, byte btAllColorB);

        /// <summary>
        /// Each ref byte is both read and written by the SDK, so initialise them before the call.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "GetCurrentEffectSettings", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetCurrentEffectSettings(uint dwDeviceIndex, ref byte btMode, ref byte btSpeed, ref byte btDirection, ref byte btBrightness);

        [DllImport(DDRModuleName, EntryPoint = "GetCurrentEffectMode", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetCurrentEffectMode(uint dwDeviceIndex, ref byte btMode);

        [DllImport(DDRModuleName, EntryPoint = "GetCurrentEffectSpeed", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetCurrentEffectSpeed(uint dwDeviceIndex, ref byte btSpeed);

        [DllImport(DDRModuleName, EntryPoint = "GetCurrentEffectDirection", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetCurrentEffectDirection(uint dwDeviceIndex, ref byte btDirection);

        [DllImport(DDRModuleName, EntryPoint = "GetCurrentEffectBrightness", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetCurrentEffectBrightness(uint dwDeviceIndex, ref byte btBrightness);

        /// <summary>
        /// Direct access mode takes its own per-LED buffer through SetDirectAccessEveryLEDsRGBData,
        /// separate from the effect buffer.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "SetDirectAccessMode", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetDirectAccessMode(uint dwDeviceIndex, byte btDirectAccessMode);

        [DllImport(DDRModuleName, EntryPoint = "GetDirectAccessMode", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetDirectAccessMode(uint dwDeviceIndex, ref byte btDirectAccessMode);

        [DllImport(DDRModuleName, EntryPoint = "SetDirectAccessEveryLEDsRGBData", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetDirectAccessEveryLEDsRGBData(uint dwDeviceIndex, byte[] pRGBData, int nDataLength);

        /// <summary>
        /// The Set calls above stage values; this call is what pushes them to the device.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "ApplySettings", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool ApplySettings(uint dwDeviceIndex);

        /// <summary>
        /// Persists the current settings, unlike ApplySettings, which only applies them.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "StoredCurrentSettings", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool StoredCurrentSettings(uint dwDeviceIndex);

        /// <summary>
        /// Discards stored settings on the device and cannot be undone from here.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "RestoreDeviceToFactorySettings", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool RestoreDeviceToFactorySettings(uint dwDeviceIndex);

        /// <summary>
        /// The offset is a 16-bit value, so anything above 65535 must be clamped by the caller.
        /// </summary>
        [DllImport(DDRModuleName, EntryPoint = "SetEffectFrameOffset", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool SetEffectFrameOffset(uint dwDeviceIndex, ushort wFrameOffset);

        [DllImport(DDRModuleName, EntryPoint = "GetEffectFrameOffset", CallingConvention = CallingConvention.StdCall, 
            CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern bool GetEffectFrameOffset(uint dwDeviceIndex, ref ushort wFrameOffset);
    }
}
