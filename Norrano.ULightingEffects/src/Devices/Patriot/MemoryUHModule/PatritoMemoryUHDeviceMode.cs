/*
 * Declares the effect numbers and the native entry points of MSIO64_UH.dll, which set lighting on
 * a memory module over SMBus.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.ULightingEffects.Devices.Patriot.MemoryUHModule
{
    /// <summary>
    /// Members count up from OFF = 0 without explicit values, so Static is 4 and DFlash is 6, and
    /// inserting or reordering one shifts every later number.
    /// </summary>
    internal enum PatriotLedModeUH
    {
        OFF = 0,
        Pulse,
        Music,
        ColorCycle,
        Static,
        Flash,
        DFlash,
    };

    [SuppressUnmanagedCodeSecurity]
    public static class PatriotNativeMethodsUH
    {
        [NonSerialized]
        public const string ModuleName = "MSIO64_UH.dll";

        [DllImport("MSIO64_UH.dll", ExactSpelling = true)]
        public static extern bool InitializeSMB(IntPtr hwnd);

        [DllImport("MSIO64_UH.dll", ExactSpelling = true)]
        public static extern void ShutdownSMB();

        /// <summary>
        /// LedMode is a raw byte, so a PatriotLedModeUH value must be cast to byte; the color,
        /// times and control bytes pass through unchanged.
        /// </summary>
        [DllImport("MSIO64_UH.dll", ExactSpelling = true)]
        public static extern void SetGAEffect(byte Reserve0, byte LedMode, byte MaxBrightness,
                                    byte MinBrightness, UInt32 dwColor, UInt16 wTime0,
                                    UInt16 wTime1, UInt16 wTime2, byte CtrlVal0, byte CtrlVal1);
        [DllImport("MSIO64_UH.dll", ExactSpelling = true)]
        public static extern byte CheckSPD();
    }

}
