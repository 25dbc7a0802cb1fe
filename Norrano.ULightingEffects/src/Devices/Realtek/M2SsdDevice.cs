using System;
using System.Linq;
using System.Text;


using OsdEnLedUtil;
using Norrano.ULightingEffects.Devices.Realtek;
using NorranoServiceLibrary;
using Norrano.ULightingEffects.Utilities;

namespace Norrano.ULightingEffects.Devices.Realtek
{
    /// <summary>
    /// Detects a Realtek M.2 SSD bridge. SetLedEffect and DarkOff report Successful and send
    /// nothing to it.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Component Design", "CA1063:Implement IDisposable correctly")]
    public class M2SsdDevice : IUleDevice
    {

        public M2SsdDevice()
        {
            int USBOpen;
            USB_ID USBID = new USB_ID();
            SCAN_RESULT ScanRes = new SCAN_RESULT();
            // 20 is only the starting capacity; the builder grows if the scanned name is longer.
            StringBuilder DevID = new StringBuilder("", 20);

            IsSupported = false;

            try
            {
                // SCAN USB Device
                USBOpen = RealtekNativeMethods.bridge_dev_scan(ref USBID, 0, ref ScanRes);

                // A scan result of -1 means no bridge was found.
                if (USBOpen != -1)
                {
                    // Show device name
                    IsSupported = true;
                    Vendor = UleMemDeviceVendor.Realtek;
                    Type = UleDeviceTypes.SSDModuleM2;
                    string TPU_Name = ScanRes.NAME;
                    Console.WriteLine(TPU_Name);

                    DevID.Append(TPU_Name);
                    // The handle is opened by name and closed straight away, so this object keeps
                    // no handle. A close result of 1 is logged and IsSupported stays true.
                    int ret = RealtekNativeMethods.bridge_close_handle(RealtekNativeMethods.bridge_open_handle(DevID));
                    if (ret == 1)
                    {
                        LogFile.wrLog("M2SsdDevice bridge_close_handle return failed.", true);
                    }
                }
                else
                    IsSupported = false;

            }
            catch (Exception ex)
            {
                // Any exception during the scan leaves the device unsupported, even if Vendor and
                // Type were already set.
                Console.WriteLine(ex.Message);
                IsSupported = false;
                return;
            }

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
            return (uint)UleResultCode.Successful;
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
            return (uint)UleResultCode.Successful;
        }

    }

}
