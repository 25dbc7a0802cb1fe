/*
 * Controls Nuvoton memory-module lighting through NuvotonNativeMethods. The constructor treats a
 * zero result from Init as a detected module and then fixes the static-mode color count at eight.
 * SetLedEffect maps the shared effect mode to a NuvotonLedMode and inverts the speed. It then
 * turns the lighting off, sends a pinned array of eight packed colors for static mode, or sends
 * one RGB color with a speed and an effect code for animated modes. DarkOff reuses SetLedEffect
 * with the Off mode.
 */
using System;

using System.Drawing;

using OsdEnLedUtil;
using Norrano.ULightingEffects.Devices.NuvoTon;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using NorranoServiceLibrary;
using Norrano.ULightingEffects.Utilities;

namespace Norrano.ULightingEffects.Devices.NuvoTon.MemoryModule
{
    /// <summary>
    /// Three-byte color layout that ListToIntPtr copies into native memory, one entry after
    /// another.
    /// </summary>
    struct NuvotonLedColor
    {
        internal byte r;
        internal byte g;
        internal byte b;
        public NuvotonLedColor(byte r, byte g, byte b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }
        public NuvotonLedColor(Color ledColor)
        {
            this.r = ledColor.R;
            this.g = ledColor.G;
            this.b = ledColor.B;
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Component Design", "CA1063:Implement IDisposable correctly")]
    public class NuvotonMemoryDevice : IUleDevice
    {
        private NuvotonLedMode curMode { get; set; }
        /// <summary>
        /// Number of packed colors built for static mode and passed to the native call as the
        /// count. It is set to 8 only when a module is detected.
        /// </summary>
        private int iNumberofColors { get; set; }

        public NuvotonMemoryDevice()
        {
            IsSupported = false;
            IsSupported = IsNuvotonLedRamModule();
            if (IsSupported)
            {
                Vendor = UleMemDeviceVendor.NuvoTon;
                Type = UleDeviceTypes.MemoryModule;
                Manufacturer = "Nuvoton DDR";
                iNumberofColors = 8;
            }
            else
            {
                Vendor = UleMemDeviceVendor.Unknown;
                IsSupported = false;
            }
        }

        /// <summary>
        /// Any exception from Init is logged and reported as no module.
        /// </summary>
        private bool IsNuvotonLedRamModule()
        {
            bool isNuvotonRam = false;
            try
            {
                if (NuvotonNativeMethods.Init() == 0)
                {
                    isNuvotonRam = true;
                }
            }
            catch (Exception ex)
            {
                isNuvotonRam = false;
                LogFile.wrLog("Nuvoton.ChkSpdCondition get exception:" + ex.Message, true);
            }

            return isNuvotonRam;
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
            NuvotonLedMode resultMode = NuvotonLedMode.Unspecified;
            var cColor = Color.FromArgb(newColor);
            IntPtr pColor = IntPtr.Zero;
            GCHandle hColor = default(GCHandle);

            if (!IsSupported)
            {
                LogFile.wrLog("NuvotonRamLedObject.SetPattern() - bCanControl is false.", true);
                rc = (uint)OSDResult.OSD_Not_Support;
                return rc;
            }
            resultMode = ConvertToNuvoton_LedMode(effectMode);

            if (rc != 0)
                return rc;

            // Inverts the level around 5: 0 becomes 5, 5 becomes 0, and the -1 passed by DarkOff
            // becomes 6.
            newSpeed = 5 - newSpeed;

            LogFile.wrLog("NuvotonRamLedObject: " + (int)resultMode + " : " + cColor.R.ToString() + " : " + cColor.G.ToString() + " : " + cColor.B.ToString() + " : " + newSpeed.ToString(), true);
            if (resultMode == NuvotonLedMode.Static)
            {
                int iLedColor = 0;
                List<int> lstInt = new List<int>();
                for (int i = 0; i < iNumberofColors; i++)
                {
                    iLedColor = 0;
                    // Swaps the red and blue bytes. For example, 0x00112233 (R 0x11, G 0x22, B
                    // 0x33) gives 0x11 + 0x2200 + 0x330000 = 0x00332211. Alpha is dropped, and all
                    // eight entries get the same value.
                    iLedColor = ((newColor >> 16) & 0x000000ff);
                    iLedColor += (newColor & 0xff00);
                    iLedColor += ((newColor & 0xff) << 16);
                    lstInt.Add(iLedColor);
                }
                // The array is pinned so the address handed to native code cannot move during the
                // call. The handle is freed after the switch.
                hColor = GCHandle.Alloc(lstInt.ToArray(), GCHandleType.Pinned);
                pColor = hColor.AddrOfPinnedObject();
            }

            switch (resultMode)
            {
                case NuvotonLedMode.Off:
                    NuvotonNativeMethods.SetOff();
                    break;
                case NuvotonLedMode.Static:
                    // Static sends the pointer to the eight ints together with the count 8.
                    NuvotonNativeMethods.SetEffect_block_offset((int)resultMode, pColor, iNumberofColors);
                    break;
                case NuvotonLedMode.Breathing:
                case NuvotonLedMode.Strobe:
                    // Breathing and Strobe pass their own enum number as the effect code, while
                    // Cycling, Rainbow and Double_Strobe use the fixed codes 10, 5 and 11.
                    NuvotonNativeMethods.SetEffect_RGB_SP((int)resultMode, cColor.R, cColor.G, cColor.B, newSpeed);
                    break;
                case NuvotonLedMode.Cycling:
                    NuvotonNativeMethods.SetEffect_RGB_SP(10, cColor.R, cColor.G, cColor.B, newSpeed);
                    break;
                case NuvotonLedMode.Rainbow:
                    NuvotonNativeMethods.SetEffect_RGB_SP(5, cColor.R, cColor.G, cColor.B, newSpeed);
                    break;
                case NuvotonLedMode.Double_Strobe:
                    NuvotonNativeMethods.SetEffect_RGB_SP(11, cColor.R, cColor.G, cColor.B, newSpeed);
                    break;
                default:
                    NuvotonNativeMethods.SetEffect_RGB_SP(10, cColor.R, cColor.G, cColor.B, newSpeed);
                    break;
            }
            // Only the Static path allocates the handle, so it is freed only in that case.
            if (hColor.IsAllocated)
                hColor.Free();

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
            // For an unsupported device this returns 0 after the log line, not OSD_Not_Support.
            if (!IsSupported)
            {
                LogFile.wrLog("CorsairNuvoton.TurnOff() is false.", true);
                return rc;
            }
            // The color, brightness and speed arguments do not matter for Off, because that path
            // calls SetOff with no arguments.
            rc = SetLedEffect(UleLightingEffectModes.Off, 0, 0, -1);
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
        /// Flash and DFlash map to Strobe and Double_Strobe. Any mode without a case, including the
        /// Seltevia ones, falls back to Static.
        /// </summary>
        private NuvotonLedMode ConvertToNuvoton_LedMode(UleLightingEffectModes iPattern)
        {
            switch (iPattern)
            {
                case UleLightingEffectModes.Off:
                    return NuvotonLedMode.Off;
                case UleLightingEffectModes.Still:
                    return NuvotonLedMode.Static;
                case UleLightingEffectModes.Breath:
                    return NuvotonLedMode.Breathing;
                case UleLightingEffectModes.Cycle:
                    return NuvotonLedMode.Cycling;
                case UleLightingEffectModes.Rainbow:
                    return NuvotonLedMode.Rainbow;
                case UleLightingEffectModes.Flash:
                    return NuvotonLedMode.Strobe;
                case UleLightingEffectModes.DFlash:
                    return NuvotonLedMode.Double_Strobe;
                default: return NuvotonLedMode.Static;
            }
        }

        /// <summary>
        /// Writes each entry with Marshal.StructureToPtr at consecutive offsets of the struct's
        /// marshaled size, so the destination must hold Count times that size. A null or empty
        /// list, or a zero pointer, writes nothing.
        /// </summary>
        private void ListToIntPtr(List<NuvotonLedColor> sourceValue, IntPtr destincationValue)
        {
            int elementCount = 0;
            int oneElementLength = 0;
            long startPosition = 0;

            //Boundary condition check
            if (sourceValue == null || sourceValue.Count == 0)
            {
                return;
            }

            if (destincationValue == IntPtr.Zero)
            {
                return;
            }

            elementCount = sourceValue.Count;
            oneElementLength = Marshal.SizeOf(typeof(NuvotonLedColor));
            startPosition = destincationValue.ToInt64();
            for (int i = 0; i < elementCount; i++)
            {
                var fieldPtr = new IntPtr(startPosition);
                Marshal.StructureToPtr(sourceValue[i], fieldPtr, false);
                startPosition += oneElementLength;
            }
        }

        #endregion
    }

}
