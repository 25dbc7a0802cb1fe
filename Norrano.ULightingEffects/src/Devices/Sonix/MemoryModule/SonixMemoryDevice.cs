/*
 * Controls Sonix memory-module lighting through SonixNativeMethods, which can report several
 * devices. The constructor initializes the native layer and counts the devices, and that count
 * sets the range of device indexes SetLedEffect loops over. For each index, SetLedEffect writes
 * either off, a static color, or a full effect setting; for a static color, the mode and
 * brightness are written only when they differ. It then calls ApplySettings, whose result is only
 * logged. DarkOff reuses SetLedEffect with the Off mode.
 */
using Norrano.ULightingEffects.Utilities;
using System;

using System.Drawing;

using OsdEnLedUtil;

namespace Norrano.ULightingEffects.Devices.Sonix.MemoryModule
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Component Design", "CA1063:Implement IDisposable correctly")]
    public class SonixMemoryDevice : IUleDevice
    {
        private SonixLedMode curMode { get; set; }
        private int iNumberofColors { get; set; }

        /// <summary>
        /// Device count from SearchDevice. SetLedEffect addresses indexes 0 to count-1, and a count
        /// of 0 leaves the module unsupported.
        /// </summary>
        private uint iDeviceCount { get; set; }

        public SonixMemoryDevice()
        {
            IsSupported = false;
            iDeviceCount = 0;
            IsSupported = IsSonixLedRamModule();
            if (IsSupported)
            {
                Vendor = UleMemDeviceVendor.Sonix;
                Type = UleDeviceTypes.MemoryModule;
                Manufacturer = "Sonix DDR";
                iNumberofColors = 8;
            }
            else
            {
                Vendor = UleMemDeviceVendor.Unknown;
                IsSupported = false;
            }
        }

        /// <summary>
        /// Support needs both a successful Initialize and at least one device found. Exceptions are
        /// logged and reported as no module.
        /// </summary>
        private bool IsSonixLedRamModule()
        {
            bool isSonixRam = false;
            try
            {
                if (SonixNativeMethods.Initialize() == (uint)E_InitializeResult.e_InitializeSuccess)
                {
                    iDeviceCount = SonixNativeMethods.SearchDevice();
                    if (iDeviceCount > 0)
                        isSonixRam = true;
                }
            }
            catch (Exception ex)
            {
                isSonixRam = false;
                LogFile.wrLog("Sonix.ChkSpdCondition get exception:" + ex.Message, true);
            }

            return isSonixRam;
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
            uint rc = (uint)UleResultCode.Successful;
            SonixLedMode resultMode = SonixLedMode.Unspecified;
            var cColor = Color.FromArgb(newColor);
            int iSpeed = 0;
            int iSpeedType = 0;
            int iBrightness = 0;
            byte currentEffectMode = 0;

            if (!IsSupported)
            {
                LogFile.wrLog("SonixRamLedObject.SetPattern() - bCanControl is false.", true);
                rc = (uint)OSDResult.OSD_Not_Support;
                return rc;
            }
            resultMode = ConvertToSonix_LedMode(effectMode);

            if (rc != 0)
                return rc;

            // Both values are shifted up by one before use: speed 0 becomes 1, brightness 0
            // becomes 1, and DarkOff's speed of -1 becomes 0.
            iSpeed = (newSpeed = newSpeed + 1);
            iBrightness = newBrightness = newBrightness + 1;
            LogFile.wrLog("SonixRamLedObject: " + (int)resultMode + " : " + cColor.R.ToString() + " : " + cColor.G.ToString() + " : " + cColor.B.ToString() + " : " + newSpeed.ToString(), true);

            for (uint ii = 0; ii < iDeviceCount; ii++)
            {
                switch (resultMode)
                {
                    case SonixLedMode.TurnOff:
                        // Off only sets the mode, and ApplySettings below still runs for this
                        // device.
                        SonixNativeMethods.SetEffectMode(ii, (byte)SonixLedMode.TurnOff);
                        break;
                    case SonixLedMode.Static:
                        {
                            // get current mode
                            SonixNativeMethods.GetCurrentEffectMode(ii, ref currentEffectMode);
                            // The mode and brightness are read first and written only when they
                            // differ from the target, so repeated static calls just update the
                            // color.
                            if (currentEffectMode != (int)resultMode)
                            {
                                SonixNativeMethods.SetEffectMode(ii, (byte)resultMode);
                            }

                            // get current Brightness
                            byte currentBrightness = 0;
                            SonixNativeMethods.GetCurrentEffectBrightness(ii, ref currentBrightness);
                            if (currentBrightness != iBrightness)
                            {
                                SonixNativeMethods.SetEffectBrightness(ii, (byte)iBrightness);
                            }

                            // Every LED of the device gets the same RGB value.
                            SonixNativeMethods.SetEffectAllLEDRGB(ii, cColor.R, cColor.G, cColor.B);
                            break;
                        }
                    case SonixLedMode.Breathing:
                    case SonixLedMode.Strobe:
                    case SonixLedMode.Spectrum256:
                    case SonixLedMode.Rainbow:
                    case SonixLedMode.Wave:
                    case SonixLedMode.Staggered_Spectrum12:
                    case SonixLedMode.Wave_Spectrum12:
                    case SonixLedMode.Wave_Spectrum256:
                    case SonixLedMode.Spectrum_Rainbow:
                    case SonixLedMode.Breathing_B:
                        {
                            // One call carries mode, speed, speed type 0, brightness and color.
                            // The byte casts wrap, so a speed input of 255 becomes 256 and is sent
                            // as 0.
                            SonixNativeMethods.SetCurrentEffectSettings(ii, (byte)resultMode, (byte)iSpeed, (byte)iSpeedType, (byte)iBrightness, cColor.R, cColor.G, cColor.B);
                            break;
                        }
                    // These three modes write no settings, but ApplySettings still runs for the
                    // device.
                    case SonixLedMode.Breathing_Spectrum12:
                    case SonixLedMode.Meteor:
                    case SonixLedMode.Meteor_Spectrum12:
                        break;
                    default:
                        break;

                }
                // A failed apply is logged and leaves rc unchanged, so the method returns success
                // even when ApplySettings returns false for a device.
                bool rt = SonixNativeMethods.ApplySettings(ii);

                if (rt == false)
                {
                    LogFile.wrLog("Sonix - Apply Setting Fail!", true);

                }
                else
                {
                    LogFile.wrLog("Set Current Effect Setting Success!", true);
                }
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
            uint rc = 0;
            if (!IsSupported)
            {
                // For an unsupported device this returns 0 after the log line, not
                // OSD_Not_Support.
                LogFile.wrLog("CorsairNuvoton.TurnOff() is false.", true);
                return rc;
            }
            // Inside SetLedEffect, brightness 0 and speed -1 become 1 and 0, but the Off path
            // sends only the mode.
            rc = SetLedEffect(UleLightingEffectModes.Off, 0,0,-1);
            return rc;
        }

        #region device information

        /// <summary>
        /// Is support current device.
        /// </summary>
        public bool IsSupported { get; set; } = false;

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
        #region private methods
        /// <summary>
        /// Maps shared effect modes to Sonix modes. Cycle becomes Spectrum256, and five Seltevia
        /// modes map to wave, spectrum, rainbow or breathing variants. DFlash and any other
        /// unlisted mode fall back to Static.
        /// </summary>
        private SonixLedMode ConvertToSonix_LedMode(UleLightingEffectModes iPattern)
        {
            switch (iPattern)
            {
                case UleLightingEffectModes.Off:
                    return SonixLedMode.TurnOff;
                case UleLightingEffectModes.Still:
                    return SonixLedMode.Static;
                case UleLightingEffectModes.Breath:
                    return SonixLedMode.Breathing;
                case UleLightingEffectModes.Cycle:
                    return SonixLedMode.Spectrum256;
                case UleLightingEffectModes.Rainbow:
                    return SonixLedMode.Rainbow;
                case UleLightingEffectModes.Flash:
                    return SonixLedMode.Strobe;
                case UleLightingEffectModes.Seltevia_Mono_Ripple:
                    return SonixLedMode.Wave_Spectrum12;
                case UleLightingEffectModes.Seltevia_Color_Ripple:
                    return SonixLedMode.Wave_Spectrum256;
                case UleLightingEffectModes.Seltevia_Breath_Wave_V2:
                    return SonixLedMode.Spectrum_Rainbow;
                case UleLightingEffectModes.SELTEVIA_Rainbow:
                    return SonixLedMode.Staggered_Spectrum12;
                case UleLightingEffectModes.SELTEVIA_Cold_Rainbow:
                    return SonixLedMode.Breathing_B;
                default: return SonixLedMode.Static;
            }
        }

        #endregion
    }
}
