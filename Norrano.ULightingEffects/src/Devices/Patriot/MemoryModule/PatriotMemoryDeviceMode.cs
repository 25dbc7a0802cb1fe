using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.ULightingEffects.Devices.Patriot.MemoryModule
{
    /// <summary>
    /// Represents a Lighting mode for Patriot device.
    /// </summary>
    internal enum PatriotLedMode
    {
        /// <summary>
        /// Values after Clean are implicit and increase by one up to DFlash = 10, so inserting a
        /// member shifts every later code sent to the device.
        /// </summary>
        Clean = 0,
        Breath,
        Viper,
        Heartbeat,
        Marquee,
        Raindrop,
        Aurora,
        Static,
        ColorCycle,
        Flash,
        DFlash,
        DarkOff = 100,
        McuSlefControl = 0xFA,
    };


    /// <summary>
    /// Skips the runtime security stack walk on each native call; every method here goes into the
    /// Patriot SMBus driver.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public static class PatriotNativeMethods
    {
        /// <summary>
        /// The DllImport attributes repeat this file name, so the two must be changed together.
        /// </summary>
        [NonSerialized]
        public const string ModuleName = "MSIO64_Patriot.dll";
        /// <summary>
        /// Initialize SMBus communication module.
        /// </summary>
        [DllImport("MSIO64_Patriot.dll", ExactSpelling = true)]
        public static extern bool InitializeSMB(IntPtr hwnd);
        /// <summary>
        /// Set Pattern option and Time cycle
        /// </summary>
        [DllImport("MSIO64_Patriot.dll", ExactSpelling = true)]
        public static extern void SetPattern(byte P_Sel, byte P_Intelval);
        /// <summary>
        /// Set RGB value of lighting for Clean, Heartbeat and Raindrop mode.
        /// </summary>
        [DllImport("MSIO64_Patriot.dll", ExactSpelling = true)]
        public static extern void SetRGB(byte Channel_Cnt, byte value_R, byte value_G, byte value_B);
        /// <summary>
        /// Use "0xA3", "0x55", "0xAA", "0x37" to let Patriot module Exit control 
        /// and return to SPD default sorting
        /// </summary>
        [DllImport("MSIO64_Patriot.dll", ExactSpelling = true)]
        public static extern void RGBI2CMode(byte Data0,byte Data1,byte Data2,byte Data3);
        /// <summary>
        /// Release SMBus Driver.
        /// </summary>
        [DllImport("MSIO64_Patriot.dll", ExactSpelling = true)]
        public static extern void ShutdownSMB();
    }

}
