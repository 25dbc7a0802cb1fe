/*
 * Lights memory-module LEDs through the native lighting API. Construction connects, lists up to
 * eight devices and records every LED id of each with a colour. SetLedEffect first stops any
 * running effect thread. It then either writes one colour (or black) to all recorded LEDs, or
 * starts a background thread that repaints them in an endless loop with sleeps for breath, flash,
 * double flash or rainbow. The recorded LED lists in mIxtelioCDCSInfos and the speed level,
 * double-flash flag and thread in ThreadEffectConfig are shared by the caller's thread and the
 * effect thread. Effects only work after construction has set IsSupported.
 */
using System;
using System.Drawing;
using System.Threading;
using Norrano.ULightingEffects.Utilities;
using Norrano.ULightingEffects.Drawing;
using Norrano.ULightingEffects.Devices.CorsairDCS.Native;
using static Norrano.ULightingEffects.Devices.CorsairDCS.Native.CDCSNativeMethods;
using System.Collections.Generic;
using System.Linq;

using System.Text;
using Norrano.ULightingEffects.LedDevices;
using System.Runtime.InteropServices;

namespace Norrano.ULightingEffects.Devices.CorsairDCS
{
    /// <summary>
    /// Drives the lighting of memory modules through the native lighting service. Construction
    /// connects and enumerates devices; afterwards the Set* helpers address only the devices stored
    /// in mIxtelioCDCSInfos.
    /// </summary>
    public class CDCSMemoryDevice : IUleDevice
    {
        /// <summary>
        /// Holds one entry per enumerated device: its device info and the current colour of each
        /// LED. Every Set* helper replaces an entry's ledColors with a new list rather than editing
        /// it.
        /// </summary>
        private List<IxtelioCDCSInfo> mIxtelioCDCSInfos;

        /// <summary>
        /// The order matters: connect first, then enumerate. Enumeration is skipped when the
        /// connect fails, so mIxtelioCDCSInfos stays null in that case and the Set* loops throw
        /// into their own catch blocks.
        /// </summary>
        public CDCSMemoryDevice()
        {
            // Defaults describe a device that is absent, so any early failure below leaves them in
            // place.
            IsSupported = false;
            IsConnecteded = false;
            Vendor = UleMemDeviceVendor.Unknown;
            Type = UleDeviceTypes.None;
            Manufacturer = string.Empty;
            ThreadEffectConfig = new UleThreadEffectConfig();

            // Only tests whether the connect call succeeds, and leaves the connection open for the
            // enumeration that follows.
            IsSupported = IsCDCSLedRamModule();

            if (IsSupported == true)
            {
                // Enumeration runs only when the connect worked, and a false result turns support
                // off again.
                IsSupported = InitialCDCSComponent();
            }

            if (IsSupported == true)
            {
                // Reached only when both the connect and the enumeration succeeded.
                Vendor = UleMemDeviceVendor.CorsairV2;
                Type = UleDeviceTypes.MemoryModule;
                Manufacturer = "Corsair DDR";
            }
            else
            {
                // The vendor is reset here because it may have been set before a later step
                // failed.
                Vendor = UleMemDeviceVendor.Unknown;
                IsSupported = false;
            }
        }
        public bool IsSupported { get; set; }
        /// <summary>
        /// Set only from the connect result in IsCDCSLedRamModule; nothing in this class sets it
        /// back to false afterwards.
        /// </summary>
        public bool IsConnecteded { get; set; }
        public UleMemDeviceVendor Vendor { get; set; }
        public UleDeviceTypes Type { get; set; }
        public string Manufacturer { get; set; }

        /// <summary>
        /// Written by SetLedEffect and read by the effect threads. spLevel and IsDoubleFlash must
        /// be set before a thread starts, because the flash thread reads them only once at its
        /// start.
        /// </summary>
        public UleThreadEffectConfig ThreadEffectConfig { get; protected set; }

        /// <summary>
        /// Set device leds light mode
        /// </summary>
        /// <param name="effectMode">lighting effect mode</param>
        /// <param name="newColor">color used by the effect</param>
        /// <param name="newBrightness">brightness</param>
        /// <param name="newSpeed">speed level</param>
        public uint SetLedEffect(UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed)
        {
            // Stays 0 on every path except the unsupported one.
            uint rtn = 0;
            // Color.FromArgb(int) takes alpha from the top byte, so 0x00FF8000 gives R=255, G=128,
            // B=0 with alpha 0. Only R, G and B are used further on.
            Color rgb_color = Color.FromArgb(newColor);
            UleLedEffectConfig effectCfg =
                new UleLedEffectConfig(0, rgb_color, 0);


            if (IsSupported == false)
            {
                // Returns this code before any thread or LED is touched.
                rtn = 4317;
                return rtn;
            }

            // A speed of -1 keeps the stored level. Other values are clamped to the rows both
            // flash tables have, so the level always indexes either table. For example, with six
            // rows each, 9 becomes 5 and -3 becomes 0.
            if (newSpeed != -1)
            {
                ThreadEffectConfig.spLevel = Math.Max(0, Math.Min(newSpeed, Math.Min(LEDTiming.DDR_FlashTiming.GetLength(0), LEDTiming.DDR_DFlashTiming.GetLength(0)) - 1));
            }
            // Stopping first means an old loop can't repaint over the Off or Still colour, or run
            // on beside the new thread.
            StopLedEffectThread();
            if (effectMode == UleLightingEffectModes.DFlash)
            {
                ThreadEffectConfig.IsDoubleFlash = true;
            }
            else
            {
                ThreadEffectConfig.IsDoubleFlash = false;
            }
            // Copies the channels into the config that the effect threads read their colour from.
            if (rgb_color.R >= 0 && rgb_color.G >= 0 && rgb_color.B >= 0)
            {
                effectCfg.LedColor.Red = rgb_color.R;
                effectCfg.LedColor.Green = rgb_color.G;
                effectCfg.LedColor.Blue = rgb_color.B;
            }
            // Only the rainbow thread reads Brightness.
            effectCfg.Brightness = newBrightness;
            switch (effectMode)
            {
                case UleLightingEffectModes.Off:
                    // Off logs the request and writes black once; no thread is started.
                    LogFile.wrLog("CDCSMemoryDevice SetLedEffect effectMode = " + effectMode.ToString(),true);
                    SetLedBlackColor();
                    break;

                case UleLightingEffectModes.Still:
                    // Still writes the colour once with full alpha, whatever alpha the input
                    // carried.
                    SetLedColor(rgb_color);
                    break;

                case UleLightingEffectModes.Breath:
                    // The breath thread uses Speed as a full period in milliseconds, halving it
                    // and splitting it into 25 steps, so UleBreathTiming.To must map the level to
                    // such a period.
                    newSpeed = (newSpeed < 0) ? 0 : newSpeed;
                    effectCfg.Speed = UleBreathTiming.To(newSpeed);
                    // The lambda captures effectCfg. IsBackground lets the process exit while the
                    // endless loop is still running.
                    ThreadEffectConfig.gModeLedEffThd = new Thread((o) => LedEffBreathThd(effectCfg));
                    ThreadEffectConfig.gModeLedEffThd.IsBackground = true;
                    ThreadEffectConfig.gModeLedEffThd.Start();
                    break;

                case UleLightingEffectModes.Flash:
                case UleLightingEffectModes.DFlash:
                    // Speed is clamped to 0..9 here, but the flash thread takes its timings from
                    // ThreadEffectConfig.spLevel and does not read Speed.
                    newSpeed = ((newSpeed >= 0) ? newSpeed : 0);
                    effectCfg.Speed = ((newSpeed <= 9) ? newSpeed : 9);
                    ThreadEffectConfig.gModeLedEffThd = new Thread((o) => LedEffFlashThd(effectCfg));
                    ThreadEffectConfig.gModeLedEffThd.IsBackground = true;
                    ThreadEffectConfig.gModeLedEffThd.Start();
                    break;

                case UleLightingEffectModes.Cycle:
                case UleLightingEffectModes.Rainbow:
                    newSpeed = ((newSpeed >= 0) ? newSpeed : 0);
                    // Doubling before the cap to 9 means 3 gives 6, and every input of 5 or more
                    // gives 9.
                    newSpeed = (newSpeed * 2);
                    effectCfg.Speed = ((newSpeed <= 9) ? newSpeed : 9);

                    ThreadEffectConfig.gModeLedEffThd = new Thread((o) => LedEffRainbowThd(effectCfg));
                    ThreadEffectConfig.gModeLedEffThd.IsBackground = true;
                    ThreadEffectConfig.gModeLedEffThd.Start();
                    break;
            }
            return rtn;
        }
        public void Reset()
        {
        }

        /// <summary>
        /// Turn off the leds light
        /// </summary>
        public uint DarkOff()
        {
            int rtn = 0;
            // The thread is stopped first, so a running effect can't paint over the black that
            // follows. The result is always 0.
            StopLedEffectThread();
            SetLedBlackColor();
            return (uint)rtn;
        }



        #region CorsairDCS API with C#
        /// <summary>
        /// Connects, enumerates, reads each device's name and geometry, and writes
        /// default-constructed colours to its LEDs. It disconnects only when the last colour write
        /// succeeded; any earlier return leaves the connection open.
        /// </summary>
        private void InitialCDCSComponent_OK_USEclass()
        {
            CDCSError retCode = CDCSError.CDCSE_Success;
            retCode = CDCSConnect();

            if (retCode != CDCSError.CDCSE_Success) return;
            const int maxGet = 8;
            uint outCount = 0;
            CDCSDeviceInfo[] dInfos = new CDCSDeviceInfo[maxGet];
            retCode = CDCSGetDeviceInfos(maxGet, dInfos, ref outCount);

            if (retCode != CDCSError.CDCSE_Success) return;
            if (outCount == 0) return;

            List<CDCSDeviceInfo> devinfos = new List<CDCSDeviceInfo>();
            for (int i = 0; i < outCount; i++)
            {
                devinfos.Add(dInfos[i]);
            }
            for (int i = 0; i < outCount; i++)
            {
                CDCSRectangle bound;
                StringBuilder deviceName = new StringBuilder("", 256);

                uint actSize = 0;
                // The first call passes maxGet as the buffer size. The actSize it reports then
                // becomes the size for the second call.
                if (!CallApi("CDCSGetDeviceName", () => CDCSGetDeviceName(dInfos[i].devId, maxGet, deviceName, ref actSize)))
                {
                    return;
                }
                deviceName = new StringBuilder("", 256);
                if (!CallApi("CDCSGetDeviceName", () => CDCSGetDeviceName(dInfos[i].devId, actSize, deviceName, ref actSize)))
                {
                    return;
                }
                Console.WriteLine("Device ID: " + deviceName.ToString());
                // retCode still holds the enumeration result here, so in practice only an actSize
                // of 0 ends the method at this point.
                if (retCode != CDCSError.CDCSE_Success || actSize == 0)
                {
                    return;
                }
                List<CDCSLedPoint> ledsArcList = new List<CDCSLedPoint>();
                bound = new CDCSRectangle();
                uint ledCount = 36;
                CDCSLedPoint[] ledsArr = new CDCSLedPoint[ledCount];
                // actSize is overwritten with the number of LEDs the geometry call reports, up to
                // the 36-element buffer, and that count drives the colour loop.
                if (!CallApi("CDCSGetGeometryInfo", () => CDCSGetGeometryInfo(dInfos[i].devId, ref bound, ledCount, ledsArr, ref actSize)))
                {
                    return;
                }

                List<CDCSLedColor> ledColors = new List<CDCSLedColor>();
                for (int idx = 0; idx < actSize; idx++)
                {
                    var color = new CDCSLedColor();
                    color.LedId = ledsArr[idx].LedId;
                    ledColors.Add(color);
                }
                IntPtr colorArrayPnt = Marshal.UnsafeAddrOfPinnedArrayElement(ledColors.ToArray(), 0); 

                // Only the result of the last device's write reaches the disconnect check below.
                retCode = CDCSSetLedColors(dInfos[i].devId, (uint)ledColors.Count, colorArrayPnt);
            }

            if (retCode == CDCSError.CDCSE_Success)
                retCode = CDCSDisconnect();
        }
        /// <summary>
        /// Follows the same sequence as the method above, but paints each LED with CDCSColor(0, 0,
        /// 0xFF, 0) and stops at the first failed call. Those failures return without
        /// disconnecting.
        /// </summary>
        private void InitialCDCSComponent_OK()
        {
            CDCSError retCode = CDCSError.CDCSE_Success;
            retCode = CDCSConnect();

            if (retCode != CDCSError.CDCSE_Success) return;
            const int maxGet = 8;
            uint outCount = 0;
            CDCSDeviceInfo[] dInfos = new CDCSDeviceInfo[maxGet];
            retCode = CDCSGetDeviceInfos(maxGet, dInfos, ref outCount);

            if (retCode != CDCSError.CDCSE_Success) return;
            if (outCount == 0) return;

            List<CDCSDeviceInfo> devinfos = new List<CDCSDeviceInfo>();
            for (int i = 0; i < outCount; i++)
            {
                devinfos.Add(dInfos[i]);
            }
            for (int i = 0; i < outCount; i++)
            {
                CDCSRectangle bound;
                StringBuilder deviceName = new StringBuilder("", 256);

                uint actSize = 0;
                if (!CallApi("CDCSGetDeviceName", () => CDCSGetDeviceName(dInfos[i].devId, maxGet, deviceName, ref actSize)))
                {
                    return;
                }
                deviceName = new StringBuilder("", 256);
                if (!CallApi("CDCSGetDeviceName", () => CDCSGetDeviceName(dInfos[i].devId, actSize, deviceName, ref actSize)))
                {
                    return;
                }
                Console.WriteLine("Device ID: " + deviceName.ToString());
                if (retCode != CDCSError.CDCSE_Success || actSize == 0)
                {
                    return;
                }
                List<CDCSLedPoint> ledsArcList = new List<CDCSLedPoint>();
                bound = new CDCSRectangle();
                uint ledCount = 36;
                CDCSLedPoint[] ledsArr = new CDCSLedPoint[ledCount];
                if (!CallApi("CDCSGetGeometryInfo", () => CDCSGetGeometryInfo(dInfos[i].devId, ref bound, ledCount, ledsArr, ref actSize)))
                {
                    return;
                }


                List<CDCSLedColor> ledColors = new List<CDCSLedColor>();
                for (int idx = 0; idx < actSize; idx++)
                {
                    // The channel order matches SetLedColor, where the first three values are red,
                    // green and blue.
                    var color = new CDCSColor(0x00, 0x00, 0xFF, 0x00);
                    var tmpcolore = new CDCSLedColor(ledsArr[idx].LedId, color);

                    ledColors.Add(tmpcolore);
                }
                CDCSLedColor[] tmp = ledColors.ToArray();

                IntPtr colorArrayPnt = Marshal.UnsafeAddrOfPinnedArrayElement(tmp, 0);

                if (!CallApi("CDCSSetLedColors", () => CDCSSetLedColors(dInfos[i].devId, (uint)ledColors.Count, colorArrayPnt)))
                {
                    return;
                }
            }

            // retCode is still the enumeration result, which was success, so the disconnect runs
            // whenever the loop completes.
            if (retCode == CDCSError.CDCSE_Success)
                retCode = CDCSDisconnect();
        }
        /// <summary>
        /// Repaints every recorded LED of every device red, keeping the LED ids and replacing the
        /// stored list. It returns false on every path, whether or not the write worked. If
        /// mIxtelioCDCSInfos is null, the loop throws and the exception is only written to stderr.
        /// </summary>
        private bool SetLedRedColor()
        {
            bool ret = false;
            try
            {
            foreach (IxtelioCDCSInfo a in mIxtelioCDCSInfos)
            {
            List<CDCSLedColor> newColorList = new List<CDCSLedColor>();                

                foreach (CDCSLedColor item in a.ledColors)
                {
                    var newcolor = new CDCSColor(255, 0x00, 0x00, 0x00);
                    var tmpcolore = new CDCSLedColor(item.LedId, newcolor);
                    newColorList.Add(tmpcolore);
                }
                a.ledColors = new List<CDCSLedColor>(newColorList);
                    SetCDCSLedColor(a.cDCSDeviceInfo, a.ledColors);
            }
            }
            catch (Exception e)
            {                
                Console.Error.WriteLine("Exception SetLedRedColor = {0}", e.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Same as the red helper but with green in the second channel, and again returning false
        /// on every path.
        /// </summary>
        private bool SetLedGreenColor()
        {
            bool ret = false;
            try
            {
            foreach (IxtelioCDCSInfo a in mIxtelioCDCSInfos)
            {
                List<CDCSLedColor> newColorList = new List<CDCSLedColor>();

                foreach (CDCSLedColor item in a.ledColors)
                {
                    var newcolor = new CDCSColor(0x00, 255, 0x00, 0x00);
                    var tmpcolore = new CDCSLedColor(item.LedId, newcolor);
                    newColorList.Add(tmpcolore);
                }
                a.ledColors = new List<CDCSLedColor>(newColorList);
                SetCDCSLedColor(a.cDCSDeviceInfo, a.ledColors);
            }
            }
            catch (Exception e)
            {                
                Console.Error.WriteLine("Exception SetLedGreenColor = {0}", e.ToString());
            }
            return ret;
        }
        /// <summary>
        /// Used by Off, DarkOff and the off phase of the flash loop. Unlike the red and green
        /// helpers, it also writes any exception to the log file.
        /// </summary>
        private bool SetLedBlackColor()
        {
            bool ret = false;
            try
            {
                foreach (IxtelioCDCSInfo a in mIxtelioCDCSInfos)
                {
                    List<CDCSLedColor> newColorList = new List<CDCSLedColor>();

                    foreach (CDCSLedColor item in a.ledColors)
                    {
                        var newcolor = new CDCSColor(0x00, 0x00, 0x00, 0x00);
                        var tmpcolore = new CDCSLedColor(item.LedId, newcolor);
                        newColorList.Add(tmpcolore);
                    }
                    a.ledColors = new List<CDCSLedColor>(newColorList);
                    SetCDCSLedColor(a.cDCSDeviceInfo, a.ledColors);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception SetLedBlackColor = {0}", e.ToString());
                LogFile.wrLog("SetLedBlackColor get exception:" + e.Message,true);
            }
            return ret;
        }

        /// <summary>
        /// Effect threads call this for every frame. Each call builds new lists and makes one
        /// native write per device, using the colour's R, G and B with 255 in the fourth channel.
        /// </summary>
        private bool SetLedColor(System.Drawing.Color newcolor)
        {
            bool ret = false;
            try
            {
                foreach (IxtelioCDCSInfo a in mIxtelioCDCSInfos)
                {
                    List<CDCSLedColor> newColorList = new List<CDCSLedColor>();

                    foreach (CDCSLedColor item in a.ledColors)
                    {
                        var newcolorx = new CDCSColor(newcolor.R, newcolor.G, newcolor.B, 255);
                        var tmpcolore = new CDCSLedColor(item.LedId, newcolorx);
                        newColorList.Add(tmpcolore);
                    }
                    a.ledColors = new List<CDCSLedColor>(newColorList);
                    SetCDCSLedColor(a.cDCSDeviceInfo, a.ledColors);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception SetLedColor = {0}", e.ToString());
                LogFile.wrLog("SetLedColor get exception:" + e.Message,true);
            }
            return ret;
        }

        /// <summary>
        /// Copies the list to an array and pins it, so the pointer passed to the native call stays
        /// valid until the handle is freed in finally. It returns false only when the call reports
        /// an error; a caught exception is logged and still ends with true.
        /// </summary>
        bool SetCDCSLedColor(CDCSDeviceInfo devInfo, List<CDCSLedColor> devLedColors)
        {
            bool ret = false;
            CDCSLedColor[] tmp = devLedColors.ToArray();
            GCHandle tmpHandle = GCHandle.Alloc(tmp, GCHandleType.Pinned);

            IntPtr colorArrayPnt = Marshal.UnsafeAddrOfPinnedArrayElement(tmp, 0);

            try
            {

                if (!CallApi("CDCSSetLedColors", () => CDCSSetLedColors(devInfo.devId, (uint)devLedColors.Count, colorArrayPnt)))
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                LogFile.wrLog("CorsairDCSLedObject SetCDCSLedColor Exception : "+e.ToString(), true);
            }
            finally
            {
                tmpHandle.Free();
            }
            ret = true;
            return ret;
        }
        /// <summary>
        /// The result reflects only whether the connect call succeeded, and it is also stored in
        /// IsConnecteded.
        /// </summary>
        private bool IsCDCSLedRamModule()
        {
            return IsConnecteded = ConnectCDCS();
        }
        /// <summary>
        /// Connects, enumerates and paints each device's LEDs with CDCSColor(0x00, 0xFF, 0x00,
        /// 0xFF), a 36-LED buffer per geometry read. It returns false on a failed native call, and
        /// true after a caught exception because ret is set after the catch.
        /// </summary>
        private bool SetCDCSColorProcess(int newColor)
        {
            bool ret = false;
            const int maxGet = 8;
            uint outCount = 0;
            CDCSDeviceInfo[] dInfos = new CDCSDeviceInfo[maxGet];
            Color rgb = Color.FromArgb(newColor);
            try
            {
                if(CDCSConnect() != CDCSError.CDCSE_Success )
                {
                    return ret;
                }
                if (CDCSGetDeviceInfos(maxGet, dInfos, ref outCount) != CDCSError.CDCSE_Success || outCount == 0)
                {
                    return ret;
                }
                if ((dInfos != null) && (dInfos.Count() > 0))
                {
                    foreach (CDCSDeviceInfo dinfos  in dInfos)
                    {
                        CDCSRectangle bound;
                        StringBuilder deviceName = new StringBuilder("", 256);

                        uint actSize = 0;
                        List<CDCSLedPoint> LedPoints = new List<CDCSLedPoint>();
                        bound = new CDCSRectangle();
                        
                        uint ledCount = 0x24;
                        CDCSLedPoint[] ledsArr = new CDCSLedPoint[ledCount];
                        if (!CallApi("CDCSGetGeometryInfo", () => CDCSGetGeometryInfo(dinfos.devId, ref bound, ledCount, ledsArr, ref actSize)))
                        {
                            return ret;
                        }

                        List<CDCSLedColor> devLedColors = new List<CDCSLedColor>();
                        for (int idx = 0; idx < actSize; idx++)
                        {
                            var color = new CDCSColor(0x00, 0xFF, 0x00, 0xFF);
                            var ledColor = new CDCSLedColor(ledsArr[idx].LedId, color);
                            devLedColors.Add(ledColor);
                        }
                        CDCSLedColor[] tmp = devLedColors.ToArray();

                        IntPtr colorArrayPnt = Marshal.UnsafeAddrOfPinnedArrayElement(tmp, 0);

                        if (!CallApi("CDCSSetLedColors", () => CDCSSetLedColors(dinfos.devId, (uint)devLedColors.Count, colorArrayPnt)))
                        {
                            return ret;
                        }
                    }
                }
                
            }
            catch (Exception e)
            {
                ret = false;
                LogFile.wrLog("CDCS. get exception:" + e.Message,true);
            }
            ret = true;
            return ret;
        }
        private bool ConnectCDCS()
        {
            bool ret = false;

            try
            {

                // On success the connection stays open, and InitialCDCSComponent runs on it
                // without connecting again.
                if (CDCSConnect() != CDCSError.CDCSE_Success)
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                ret = false;
                LogFile.wrLog("CDCS. get exception:" + e.Message,true);
                return ret;
            }
            // false is returned when CDCSConnect reports an error or throws.
            ret = true;
            return ret;
        }
        /// <summary>
        /// Expects an open connection. It fills mIxtelioCDCSInfos with every LED of each device,
        /// initially black. It returns false on any failure, keeping the devices added up to that
        /// point.
        /// </summary>
        private bool InitialCDCSComponent()
        {
            bool ret = false;
            uint count = 0;
            const int maxCount = 8;
            uint outCount = 0;
            CDCSDeviceInfo[] dInfos = new CDCSDeviceInfo[maxCount];
            mIxtelioCDCSInfos = new List<IxtelioCDCSInfo>();

            // Finding no device counts as failure, so construction reports the module as
            // unsupported.
            if (CDCSGetDeviceInfos(maxCount, dInfos, ref outCount) != CDCSError.CDCSE_Success || outCount == 0)
            {
                return ret;
            }

            if ((dInfos != null) && (dInfos.Count() > 0))
            {
                // foreach walks all eight array slots. The counter check at the end of the body
                // stops after outCount devices; with outCount 2, count reaches 2 after the second
                // device and the loop breaks.
                foreach (CDCSDeviceInfo dinfos in dInfos)
                {
                    CDCSRectangle bound;
                    StringBuilder deviceName = new StringBuilder("", 256);

                    uint actSize = 0;
                    List<CDCSLedPoint> LedPoints = new List<CDCSLedPoint>();
                    bound = new CDCSRectangle();

                    // Up to 128 LED points are read, and actSize receives the number actually
                    // filled.
                    uint ledCount = 128;
                    CDCSLedPoint[] ledsArr = new CDCSLedPoint[ledCount];
                    if (!CallApi("CDCSGetGeometryInfo", () => CDCSGetGeometryInfo(dinfos.devId, ref bound, ledCount, ledsArr, ref actSize)))
                    {
                        return ret;
                    }
                    // One device without LEDs fails the whole initialisation, keeping only the
                    // devices added before it.
                    if (actSize == 0)
                    {
                        return ret;
                    }
                    List<CDCSLedColor> devLedColors = new List<CDCSLedColor>();
                    for (int idx = 0; idx < actSize; idx++)
                    {
                        CDCSColor blackColor = new CDCSColor(0x00, 0x00, 0x00, 0x00);
                        var newColor = new CDCSLedColor(ledsArr[idx].LedId, blackColor);
                        devLedColors.Add(newColor);
                    }
                    // Each device keeps its own LED list; the Set* helpers send that list back
                    // with new colours.
                    mIxtelioCDCSInfos.Add(new IxtelioCDCSInfo
                    {
                        cDCSDeviceInfo = dinfos,
                        ledColors = devLedColors
                    });
                    if (++count >= outCount) break;
                }
            }
            ret = true;
            return ret;
        }
        
        /// <summary>
        /// Runs the native call and turns its error code into a bool, printing the name to stdout
        /// and the numeric code to stderr on failure. The callers' lambdas capture their locals, so
        /// values written through ref, such as actSize, are visible to the caller after this
        /// returns.
        /// </summary>
        private static bool CallApi(string funcName, Func<CDCSError> func)
        {
            Console.WriteLine("Calling \"" + funcName + "\"");
            CDCSError err = func();
            if (err != CDCSError.CDCSE_Success)
            {
                Console.Error.WriteLine(string.Format("Error calling \"{0}\": {1}", funcName, (int)err));
                return false;
            }
            return true;
        }
        // Call an API and return a list of returned values, dynamically resize storage to fit the request
        public static CDCSError CallApiCheckSize<T>(string funcName, ApiWithSizeDelegate<T> apiFunc, List<T> list) where T : struct
        {
            uint tmpOutCount = 0;
            // The list's Capacity sets the first buffer size; a capacity of 0 makes the first call
            // use an empty array.
            uint firstValue = (uint)list.Capacity;
            T[] outData = new T[firstValue];

            CDCSError err = apiFunc(firstValue, outData, ref tmpOutCount);
            if (err != CDCSError.CDCSE_Success)
            {
                return err;
            }

            // call again if the returned count doesn't fit
            if (outData.Length < tmpOutCount)
            {
                outData = new T[tmpOutCount];
                err = apiFunc(tmpOutCount, outData, ref tmpOutCount);
                if (err != CDCSError.CDCSE_Success)
                {
                    // On any error the list is returned unchanged.
                    return err;
                }
            }

            // write values into list
            list.Clear();
            for (int i = 0; i < tmpOutCount; i++)
            {
                list.Add(outData[i]);
            }

            return err;
        }

        /// <summary>
        /// Compares element by element. Lists of different lengths are unequal, and two empty lists
        /// are equal.
        /// </summary>
        private bool ArraysEqual(List<int> a1, List<int> a2)
        {
            if (a1.Count == a2.Count)
            {
                for (int i = 0; i < a1.Count; ++i)
                {
                    if (!a1[i].Equals(a2[i])) return false;
                }
                return true;
            }
            return false;
        }
        #endregion

        #region effect thread

        /// <summary>
        /// Breath thread loop
        /// </summary>
        private void LedEffBreathThd(UleLedEffectConfig newLedEffectConfig)
        {
            bool hlpflag = true;
            int llpcnt = 0;
            // Each half of a breath has 25 lightness steps.
            int cntLoop = 25;
            int soltimeMs = 0;
            int waitdelayms = 100;
            double H = 0, S = 0, L = 0;
            // Lightness starts at 0.5 and moves by 0.02 per step, so 25 steps take it down to
            // about 0 and the next 25 bring it back to about 0.5. Hue and saturation come from the
            // chosen colour and stay fixed.
            double spdL2 = 0.5;
            double spdLs = 0.02;
            Color setcolor = Color.FromArgb(0, 0, 0);
            setcolor = Color.FromArgb((int)Convert.ToUInt32(newLedEffectConfig.LedColor));
            ColorUtil.RGB2HSL(setcolor, out H, out S, out L);
            ushort[] sleepvalue = {300,300, 300, 300, 300, 300 };
            // The step delay splits half the period over 25 steps. For example, Speed 2000 gives
            // 2000/2/25 = 40 ms, so each half lasts about a second.
            soltimeMs = newLedEffectConfig.Speed / 2 / cntLoop;
            int sptmp = ThreadEffectConfig.spLevel;
            // The speed level is clamped to 5 so it indexes the six-element sleepvalue array.
            if (ThreadEffectConfig.spLevel >= 6)
                sptmp = 5;
            // The pause at each end is half the period minus 300 ms, for example 1000 - 300 = 700
            // ms; a result of zero or less means no pause.
            waitdelayms = newLedEffectConfig.Speed / 2 - sleepvalue[sptmp];
            // The full colour is shown once before the first dimming half starts.
            SetLedColor(setcolor);
            if (waitdelayms > 0)
                Thread.Sleep(waitdelayms);

            // The loop has no exit; it ends only when StopLedEffectThread aborts the thread.
            while (true)
            {
                if (hlpflag)
                {
                    for (llpcnt = cntLoop - 1; llpcnt > -1; llpcnt--)
                    {
                        spdL2 = spdL2 - spdLs;
                        setcolor = ColorUtil.HSL2RGB(H, S, spdL2);
                        SetLedColor(setcolor);
                        Thread.Sleep(soltimeMs);
                    }
                    hlpflag = false;
                    if (waitdelayms > 0)
                        Thread.Sleep(waitdelayms);

                }
                else
                {                    
                    for (llpcnt = 1; llpcnt < cntLoop + 1; llpcnt++)
                    {
                        CancellationTokenSource cts = new CancellationTokenSource();
                        CancellationToken ct = cts.Token;
                        spdL2 = spdL2 + spdLs;
                        setcolor = ColorUtil.HSL2RGB(H, S, spdL2);
                        SetLedColor(setcolor);
                        Thread.Sleep(soltimeMs);
                    }
                    hlpflag = true;
                    if (waitdelayms > 0)
                    {
                        Thread.Sleep(waitdelayms);
                    }
                }
            }
        }
        /// <summary>
        /// Flash thread loop
        /// </summary>
        private void LedEffFlashThd(UleLedEffectConfig newLedEffectConfig)
        {

            int ontimeMs, keepontimeMs, totaltimeMs, offtimeMs, waittimeMs;
            int i = 0;

            ontimeMs = 0;
            keepontimeMs = 0;
            totaltimeMs = 0;
            offtimeMs = 0;
            waittimeMs = 0;
            int loopTimes = 1;
            Color thdclr = Color.Black;
            // Timings come from the row for the speed level. Column 0 is the on time, column 1 is
            // one on-plus-off cycle, and column 2 is the whole period.
            if (!ThreadEffectConfig.IsDoubleFlash)
            {
                loopTimes = 1;
                ontimeMs = LEDTiming.DDR_FlashTiming[ThreadEffectConfig.spLevel, 0];
                keepontimeMs = LEDTiming.DDR_FlashTiming[ThreadEffectConfig.spLevel, 1];
                totaltimeMs = LEDTiming.DDR_FlashTiming[ThreadEffectConfig.spLevel, 2];
            }
            else
            {
                loopTimes = 2;
                ontimeMs = LEDTiming.DDR_DFlashTiming[ThreadEffectConfig.spLevel, 0];
                keepontimeMs = LEDTiming.DDR_DFlashTiming[ThreadEffectConfig.spLevel, 1];
                totaltimeMs = LEDTiming.DDR_DFlashTiming[ThreadEffectConfig.spLevel, 2];
            }
            // For example, a row (100, 300, 1000) gives on 100 ms and off 200 ms. The wait is 1000
            // - 300 = 700 ms for a single flash, or 1000 - 600 = 400 ms for a double flash.
            offtimeMs = keepontimeMs - ontimeMs;
            waittimeMs = totaltimeMs - (keepontimeMs * loopTimes);
            // The colour is rebuilt from the channels SetLedEffect copied into the config; alpha
            // from the input is not carried over.
            thdclr = Color.FromArgb(newLedEffectConfig.LedColor.Red, newLedEffectConfig.LedColor.Green, newLedEffectConfig.LedColor.Blue);

            while (true)
            {
                // A single flash runs one on/off pair per period and a double flash runs two.
                for (i = 0; i < loopTimes; i++)
                {
                    SetLedColor(thdclr);
                    Thread.Sleep(ontimeMs);
                    SetLedBlackColor();
                    Thread.Sleep(offtimeMs);
                }
                if (waittimeMs > 0)
                    Thread.Sleep(waittimeMs);
            }
        }
        /// <summary>
        /// Rainbow thread loop
        /// </summary>
        private void LedEffRainbowThd(UleLedEffectConfig newLedEffectConfig)
        {
            int updatems = 0;
            int ontimeMs = 0;
            int hue_value = 0;
            int cntLoop = 0;
            int loopTimes;
            int speedLevel = 0;
            Color setColor = Color.FromArgb(0, 0, 0);
            // Clamps Speed to 0..9 so it can index the rows of Mem_CycleTiming.
            if (newLedEffectConfig.Speed <= 0)
            {
                speedLevel = 0;
            }
            else if (newLedEffectConfig.Speed >= 9)
            {
                speedLevel = 9;
            }
            else
            {
                speedLevel = newLedEffectConfig.Speed;
            }
            loopTimes = 3;
            // Three hue steps per update over a 30-degree segment give 10 updates per segment.
            cntLoop = (30 / loopTimes);

            // Column 1 of the row is spread over the 10 updates of a segment, and ontimeMs is the
            // rest of column 0, used as a longer hold.
            updatems = (LEDTiming.Mem_CycleTiming[speedLevel, 1] / cntLoop);
            ontimeMs = LEDTiming.Mem_CycleTiming[speedLevel, 0] - LEDTiming.Mem_CycleTiming[speedLevel, 1];

            HSLObject hsl = new HSLObject();
            // Initialised with 0, the brightness from SetLedEffect, and the same step of 3 that
            // hue_value advances by.
            hsl.Init_Obj(0x00, (uint)newLedEffectConfig.Brightness, loopTimes);

            while (true)
            {
                int tmpcolor = hsl.GetColor().ToArgb();
                // Splits the ARGB value into alpha, red, green and blue bytes and rebuilds the
                // same colour; SetLedColor then uses only R, G and B.
                setColor = Color.FromArgb((byte)(tmpcolor >> 24), (byte)(tmpcolor >> 16), (byte)(tmpcolor >> 8), (byte)tmpcolor);
                SetLedColor(setColor);
                // hue_value is a multiple of 30 every tenth step, and those steps sleep ontimeMs
                // instead of updatems. Starting at 0, there is a long hold, then nine short sleeps
                // for 3 through 27, then another hold at 30.
                if ((hue_value) % 30 != 0)
                {

                    Thread.Sleep(updatems);

                }
                else
                {
                    Thread.Sleep(ontimeMs);

                }
                hue_value += loopTimes;
                // 360 is still used as a hold step. The next value, 363, wraps to 0, which holds
                // again straight after.
                if (hue_value > 360)
                {
                    hue_value = 0x00;
                }
            }
        }

        private void EneModeLedEffWaveThd(UleLedEffectConfig newLedEffectConfig)
        {
        }

        /// <summary>
        /// Only a live thread is aborted and cleared; a reference to a finished thread is left in
        /// place. The effect loops never end by themselves, so this abort is what stops them.
        /// </summary>
        private void StopLedEffectThread()
        {
            if ((ThreadEffectConfig.gModeLedEffThd != null) && (ThreadEffectConfig.gModeLedEffThd.IsAlive))
            {
                ThreadEffectConfig.gModeLedEffThd.Abort();
                ThreadEffectConfig.gModeLedEffThd = null;
            }
        }
        #endregion
    }
}
