/*
 * Drives Apacer memory-module lighting through one native entry point,
 * ApacerNativeMethods.Apacer_DLL_function, which takes a command and five byte arguments. The
 * class keeps the last mode, speed and RGB values in private properties. SetPattern, SetColor and
 * SetSpeed each change one of these values and then resend all of them with command 1, so every
 * call also carries the values set by earlier calls. SetPattern, SetColor, SetSpeed and
 * SetLedEffect first check IsSupported and return OSDResult.OSD_Not_Support without touching the
 * hardware when it is false. The constructor sets IsSupported to false, so no device call happens
 * until something sets it to true.
 */
using System;
using System.Collections.Generic;

using Norrano.ULightingEffects.Devices.CorsairV4.Native;

using OsdEnLedUtil;
using Norrano.ULightingEffects.Devices.Apacer;
using NorranoServiceLibrary;
using System.Security.Cryptography;
using System.Management;

namespace Norrano.ULightingEffects.Devices.Apacer.MemoryModule
{
    /// <summary>
    /// Apacer gaming ram
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Component Design", "CA1063:Implement IDisposable correctly")]
    internal class ApacerMemoryDevice : IUleDevice
    {
        /// <summary>
        /// Is support current device.
        /// </summary>
        public bool IsSupported { get; set; } = false;
        #region device information
        /// <summary>
        /// Device Vendor information
        /// </summary>
        public UleMemDeviceVendor Vendor { get; set; }
        /// <summary>
        /// Device type information
        /// </summary>
        public UleDeviceTypes Type { get; set; }
        /// <summary>
        /// Manufacturer information
        /// </summary>
        public string Manufacturer { get; set; }
        #endregion

        #region private device-specific variable
        /// <summary>
        /// Last color channels sent to the device. They start at 0 and change only in SetColor, so
        /// SetPattern and SetSpeed resend whatever SetColor stored last.
        /// </summary>
        private byte Color_R { get; set; } = 0;
        private byte Color_G { get; set; } = 0;
        private byte Color_B { get; set; } = 0;
        /// <summary>
        /// Byte speed sent with every command 1. It stays at its default of 0 until SetSpeed runs.
        /// </summary>
        private byte Speed_Value { get; set; }
        private bool bIsSkxCpu { get; set; } = false;

        /// <summary>
        /// Mode that SetColor and SetSpeed resend. SetPattern leaves it unchanged when the pattern
        /// has no case.
        /// </summary>
        private ApacerLedMode CurrentLedMode { get; set; }
        #endregion
        /// <summary>
        /// Calls the native function with command 0 and all other arguments 0, and returns its
        /// result. Any exception is written to the console and reported as 0.
        /// </summary>
        private uint Check_Apacer_DDR()
        {
            uint rc = 0;
            try
            {
                rc = ApacerNativeMethods.Apacer_DLL_function(0, 0, 0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 0;
            }
            return rc;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public ApacerMemoryDevice(List<UleRamModuleInformation> lstRamInfos, bool bIsSkx = false)
        {
            // The RAM list and the bIsSkx argument are not read here. Both flags are set to false
            // whatever is passed.
            IsSupported = false;
            bIsSkxCpu = false;
        }

        /// <summary>
        /// Set specific effect to led device. 
        /// </summary>
        /// <returns>return value as not used.</returns>
        /// <param name="effectMode">effect mode</param>
        /// <param name="newColor">new color</param>
        /// <param name="newBrightness">new brightness</param>
        /// <param name="newSpeed">new speed</param>
        public uint SetLedEffect(UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed)
        {
            // This method does not reach the hardware. It returns OSD_Not_Support when the device
            // is unsupported and 0 otherwise, and ignores all four arguments.
            uint rc = 0;
            if (!IsSupported)
            {
                rc = (uint)OSDResult.OSD_Not_Support;
            }
            return rc;
        }

        /// <summary>
        /// Reset device to initial value.
        /// </summary>
        public void Reset()
        {

        }

        /// <summary>
        /// Set led effect to off.
        /// </summary>
        public uint DarkOff()
        {
            // Off is sent as pattern 0 through SetPattern, which resends the stored speed and
            // color with the mode that 0 maps to.
            return SetPattern(0);
        }

        /// <summary>
        /// Here is oem setting
        /// </summary>
        public uint SetPattern(int iPattn)
        {
            uint rc = 0;
            byte byte_mode = 0;
            if (!IsSupported)
            {
                rc = (uint)OSDResult.OSD_Not_Support;
            }
            else
            {
                // Maps the shared effect numbers onto Apacer modes. Flash and DFlash both become
                // Flash. A value with no case keeps the mode from the previous call instead of
                // failing.
                switch (iPattn)
                {
                    case (int)UleLightingEffectModes.Off:
                        CurrentLedMode = ApacerLedMode.Close;
                        break;
                    case (int)UleLightingEffectModes.Still:
                        CurrentLedMode = ApacerLedMode.Static;
                        break;
                    case (int)UleLightingEffectModes.Breath:
                        CurrentLedMode = ApacerLedMode.Breah;
                        break;
                    case (int)UleLightingEffectModes.Flash:
                        CurrentLedMode = ApacerLedMode.Flash;
                        break;
                    case (int)UleLightingEffectModes.DFlash:
                        CurrentLedMode = ApacerLedMode.Flash;
                        break;
                    case (int)UleLightingEffectModes.Cycle:
                        CurrentLedMode = ApacerLedMode.Spectrum;
                        break;
                    case (int)UleLightingEffectModes.Seltevia_Mono_Ripple:
                        CurrentLedMode = ApacerLedMode.Meteor;
                        break;
                    case (int)UleLightingEffectModes.Rainbow:
                        CurrentLedMode = ApacerLedMode.Default;
                        break;
                    case (int)UleLightingEffectModes.RainbowM:
                        CurrentLedMode = ApacerLedMode.Domino;
                        break;
                    case (int)UleLightingEffectModes.Twinkling:
                        CurrentLedMode = ApacerLedMode.Twinking;
                        break;
                    default:
                        break;
                }
                byte_mode = (byte)CurrentLedMode;

                // The native return value is dropped, so rc is 0 here whatever the device reports.
                ApacerNativeMethods.Apacer_DLL_function(1, byte_mode, Speed_Value, Color_R, Color_G, Color_B);
            }
            return rc;
        }

        /// <summary>
        /// Set led effect with color
        /// </summary>
        public uint SetColor(int R, int G, int B)
        {
            uint rc = 0;
            byte byte_mode = 0;
            if (!IsSupported)
            {
                rc = (uint)OSDResult.OSD_Not_Support;
            }
            else
            {
                // In the default unchecked context the byte cast keeps only the low 8 bits, so 300
                // becomes 44 and -1 becomes 255.
                Color_R = (byte)R;
                Color_G = (byte)G;
                Color_B = (byte)B;

                byte_mode = (byte)CurrentLedMode;

                ApacerNativeMethods.Apacer_DLL_function(1, byte_mode, Speed_Value, Color_R, Color_G, Color_B);
            }
            return rc;
        }

        /// <summary>
        /// Set led effect with speed
        /// </summary>
        public uint SetSpeed(int SP_Org_value)
        {
            uint rc = 0;
            byte byte_mode = 0;
            if (!IsSupported)
            {
                rc = (uint)OSDResult.OSD_Not_Support;
            }
            else
            {
                // Maps the speed level to steps of ten: 0 gives 10 and 9 gives 100. The byte cast
                // wraps larger results, so 25 gives 260, which is sent as 4.
                Speed_Value = (byte)((SP_Org_value + 1) * 10);

                byte_mode = (byte)CurrentLedMode;

                ApacerNativeMethods.Apacer_DLL_function(1, byte_mode, Speed_Value, Color_R, Color_G, Color_B);
            }
            return rc;
        }

    }
}
