/*
 * Drives every Corsair device that the CorsairV4DeviceProvider singleton finds by painting all of
 * their LEDs one solid color at a time. Animated effects come from a background thread that
 * repaints in a loop. The constructor initializes the provider for all device types and marks the
 * service supported only if at least one device is found. SetLedEffect stops any running effect
 * thread and stores the speed level and double-flash flag in ThreadEffectConfig. It then either
 * paints a color once or starts a thread running the breath, rainbow or flash loop, each of which
 * calls CorsairSetColor until the thread is aborted. DarkOff and Dispose stop the thread the same
 * way, and Dispose also releases the provider instance.
 */
using System;

using System.Drawing;
using System.Linq;
using System.Threading;

using Norrano.ULightingEffects.Drawing;
using Norrano.ULightingEffects.Utilities;
using OsdEnLedUtil;
using Norrano.ULightingEffects.Devices.Corsair;
using Norrano.ULightingEffects.Devices.CorsairV4;
using Norrano.ULightingEffects.Devices.CorsairV4.Native;

namespace Norrano.ULightingEffects.Devices.CorsairV4
{
    /// <summary>
    /// Generic RGB device that implements ICorsairV4RGBDevice.
    /// </summary>
    internal class CorsairGenericRGBDevice : CorsairV4RGBDevice<CorsairV4GenericRGBDeviceInfo>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CorsairGenericRGBDevice"/> class.
        /// </summary>
        /// <param name="deviceInfo">The device info.</param>
        public CorsairGenericRGBDevice(CorsairV4GenericRGBDeviceInfo deviceInfo)
            : base(deviceInfo) { }

        #endregion
    }

    /// <summary>
    /// Contains information about a generic RGB device.
    /// </summary>
    public class CorsairV4GenericRGBDeviceInfo : CorsairV4RGBDeviceInfo
    {
        /// <summary>
        /// Forwards the native info, LED count and LED offset to CorsairV4RGBDeviceInfo unchanged.
        /// </summary>
        internal CorsairV4GenericRGBDeviceInfo(NmCorsairDeviceInfo nativeInfo, int ledCount, int ledOffset)
            : base(nativeInfo, ledCount, ledOffset)
        { }

        /// <summary>
        /// Same as the other constructor, but also forwards a model name.
        /// </summary>
        internal CorsairV4GenericRGBDeviceInfo(NmCorsairDeviceInfo nativeInfo, int ledCount, int ledOffset, string modelName)
            : base(nativeInfo, ledCount, ledOffset,modelName)
        { }
    }

    /// <summary>
    /// Class for generic Corsair RGB devices.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Component Design", "CA1063:Implement IDisposable correctly")]
    public class CorsairV4GenericService : IUleDevice, IDisposable
    {
        /// <summary>
        /// Is Thread effect context
        /// </summary>
        public UleThreadEffectConfig ThreadEffectConfig { get; protected set; }

        /// <summary>
        /// Set by Dispose(bool), so the effect thread is stopped and the provider instance is
        /// released at most once per object.
        /// </summary>
        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public CorsairV4GenericService()
        {
            CorsairV4DeviceProvider _Provider = null;
            CorsairDeviceType corsairDeviceType =   CorsairDeviceType.All;

            IsSupported = false;
            Vendor = UleMemDeviceVendor.Unknown;
            Type = UleDeviceTypes.None;
            Manufacturer = string.Empty;
            ThreadEffectConfig = new UleThreadEffectConfig();
            IsDisposed = false;

            // The provider is a shared instance. Dispose later calls
            // CorsairV4DeviceProvider.ReleaseInstance for it.
            _Provider = CorsairV4DeviceProvider.Instance;

            // If initialization fails, the constructor returns with the defaults set above:
            // IsSupported false, Vendor Unknown, Type None and an empty Manufacturer.
            if (!_Provider.Initialize(corsairDeviceType, false))
            {
                return;
            }
            if (_Provider.Devices.Count() > 0)
            {
                // Support needs at least one device of any type from the provider. Type becomes
                // the number of UleMemoryType.MemoryModule plus 100, cast to UleDeviceTypes.
                IsSupported = true;
                Vendor = UleMemDeviceVendor.CorsairV2;

                //set temparly as ramservice
                Type = (UleDeviceTypes)UleMemoryType.MemoryModule + 100;
                Manufacturer = "Corsair Generic";
            }
        }

        #region device information

        /// <summary>
        /// Is support current device.
        /// </summary>
        public bool IsSupported { get; set; }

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
        /// <param name="newColor">new color </param>
        /// <param name="newBrightness">new brightness</param>
        /// <param name="newSpeed">new speed</param>
        public uint SetLedEffect(UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed)
        {
            uint rc = 0;
            // Color.FromArgb(int) reads the value as 0xAARRGGBB, so an input of 0x00FF0000 yields
            // R 255, G 0, B 0 with alpha 0. The default case below rebuilds the color with alpha
            // 255.
            Color cColor = Color.FromArgb(newColor);
            UleLedEffectConfig effectCfg = new UleLedEffectConfig(0, cColor, 0);

            // When the device is unsupported, nothing is stopped or painted and OSD_Not_Support is
            // returned.
            if (!IsSupported)
            {
                rc = (uint)OSDResult.OSD_Not_Support;
                return rc;
            }

            // -1 keeps the previous level. Any other level is limited to 0..9, the rows of the
            // flash timing tables; LedEffBreathThd reads levels above 5 as 5.
            if (newSpeed != -1)
            {
                ThreadEffectConfig.spLevel = Math.Min(Math.Max(newSpeed, 0), 9);
            }
            // Each effect thread loops forever, so the old one must be aborted before a new one
            // starts. Otherwise two loops would paint the devices at the same time.
            StopLedEffectThread();

            // The flash loop reads this flag from ThreadEffectConfig, not from effectCfg, to
            // choose single or double flashes.
            if (effectMode == UleLightingEffectModes.DFlash)
            {
                ThreadEffectConfig.IsDoubleFlash = true;
            }
            else
            {
                ThreadEffectConfig.IsDoubleFlash = false;
            }

            // Copies the channels into the effect config that the breath, rainbow and flash loops
            // read. Alpha is not copied.
            if (cColor.R >= 0 && cColor.G >= 0 && cColor.B >= 0)
            {
                effectCfg.LedColor.Red = cColor.R;
                effectCfg.LedColor.Green = cColor.G;
                effectCfg.LedColor.Blue = cColor.B;
            }
            effectCfg.Brightness = newBrightness;

            switch (effectMode)
            {
                case UleLightingEffectModes.Breath:
                    // The -1 "keep previous" value becomes 0 here, even when spLevel keeps an
                    // older level. The result of UleBreathTiming.To becomes effectCfg.Speed, which
                    // LedEffBreathThd halves and divides into step timings.
                    newSpeed = (newSpeed < 0) ? 0 : (newSpeed);
                    effectCfg.Speed = UleBreathTiming.To(newSpeed);
                    ThreadEffectConfig.gModeLedEffThd = new Thread(
                        (object o) =>
                        {
                            LedEffBreathThd(effectCfg);
                        }
                    );
                    // Background threads do not keep the process alive, so an endless effect loop
                    // does not block exit.
                    ThreadEffectConfig.gModeLedEffThd.IsBackground = true;
                    ThreadEffectConfig.gModeLedEffThd.Start();
                    break;
                case UleLightingEffectModes.Cycle:
                case UleLightingEffectModes.Rainbow:
                    //speed from 0 to 9
                    newSpeed = (newSpeed >= 0) ? (newSpeed) : 0;
                    // Doubles the level and caps it at 9. For example, 3 becomes 6, and 5 or more
                    // all become 9, so only levels 0 to 4 give distinct rainbow speeds.
                    newSpeed *= 2;
                    effectCfg.Speed = (newSpeed <= 9) ? newSpeed : 9;

                    ThreadEffectConfig.gModeLedEffThd = new Thread(
                       (object o) =>
                       {
                           LedEffRainbowThd(effectCfg);
                       }
                    );

                    ThreadEffectConfig.gModeLedEffThd.IsBackground = true;
                    ThreadEffectConfig.gModeLedEffThd.Start();
                    break;
                case UleLightingEffectModes.Off:
                    // Off paints black once and starts no thread, so black stays until the next
                    // call.
                    CorsairSetColor(Color.Black);
                    break;
                case UleLightingEffectModes.Flash:
                case UleLightingEffectModes.DFlash:
                    newSpeed = (newSpeed >= 0) ? (newSpeed) : 0;
                    // effectCfg.Speed is capped here, but LedEffFlashThd picks its timing row from
                    // ThreadEffectConfig.spLevel, which was clamped above.
                    effectCfg.Speed = (newSpeed <= 9) ? newSpeed : 9;
                    ThreadEffectConfig.gModeLedEffThd = new Thread(
                        (object o) =>
                        {
                            LedEffFlashThd(effectCfg);
                        }
                    );
                    ThreadEffectConfig.gModeLedEffThd.IsBackground = true;
                    ThreadEffectConfig.gModeLedEffThd.Start();
                    break;
                default:
                    // Rebuilds the color from its low 24 bits with alpha 255, so 0x00FF8000
                    // becomes opaque R 255, G 128, B 0. Still and every mode without its own case
                    // end up here.
                    int color = cColor.ToArgb();
                    cColor = Color.FromArgb(255, (byte)(color >> 16), (byte)(color >> 8), (byte)(color));
                    CorsairSetColor(cColor);
                    break;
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
            int rc = 0;
            // The effect thread is stopped first so its loop cannot repaint over the black.
            StopLedEffectThread();
            CorsairSetColor(Color.Black);
            return (uint)rc;
        }

        /// <summary>
        /// Runs the shared cleanup and tells the garbage collector that no finalizer call is needed
        /// for this object.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cleanup runs once, whatever bDisposing is. The effect thread is stopped before the
        /// provider instance is released, so the loop does not keep calling into a released
        /// provider.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (!this.IsDisposed)
            {
                StopLedEffectThread();
                CorsairV4DeviceProvider.ReleaseInstance();
                this.IsDisposed = true;
            }

        }

        #region helper methods

        /// <summary>
        /// Paints one color on every LED of every device except memory modules, then calls Update
        /// on each device to push the colors. It does nothing if the provider is not initialized.
        /// Any exception is logged and ends the pass, so devices not yet reached are skipped.
        /// </summary>
        private void CorsairSetColor(Color newColor)
        {
            CorsairV4DeviceProvider _Provider = null;
            int iLedCount = 0;
            int iColor = 0;
            _Provider = CorsairV4DeviceProvider.Instance;
            if (!_Provider.IsInitialized)
            {
                return;
            }
            try
            {
                // The LED color is the packed ARGB int, so alpha is part of what is written.
                iColor = newColor.ToArgb();

                    foreach (ICorsairV4RGBDevice device in _Provider.Devices)
                    {
                        if (device.DeviceType != CorsairDeviceType.MemoryModule)
                        {
                            iLedCount = device.Leds.Count;
                            for (int i = 0; i < iLedCount; i++)
                            {
                                device.Leds[i].Color = iColor;
                            }
                            device.Update();
                        }
                 }

            }
            catch (Exception ex)
            {
                LogFile.wrLog(string.Format("CorsairSetColor: Exception, {0}", ex.Message), true);
            }
        }

        /// <summary>
        /// Breath loop. It converts the color to HSL, then keeps hue and saturation while stepping
        /// lightness between 0.5 and about 0 in 25 steps of 0.02. It pauses iTiming after each step
        /// and iFinal_16_SP at each end.
        /// </summary>
        private void LedEffBreathThd(UleLedEffectConfig newLedEffectConfig)
        {
            bool bIslighten = true;

            int iStep = 25;
            int iTiming = 0;
            int iFinal_16_SP = 0;

            double h, s, l;
            double max_Light = 0.5;
            double step = 0.02;
            // Every entry is 300, so levels 0 to 5 get the same offset; a level of 6 or more uses
            // the last entry.
            UInt16[] LedAction_fin_16_SP_OffSet = new UInt16[6] { 300, 300, 300, 300, 300, 300 };

            Color newColor = Color.FromArgb(0, 0, 0);
            newColor = Color.FromArgb((int)Convert.ToUInt32(newLedEffectConfig.LedColor));
            ColorUtil.RGB2HSL(newColor, out h, out s, out l);

            // Splits half the speed value into 25 steps. For example, a Speed of 2000 gives
            // iTiming of 1000 / 25 = 40 ms per step and iFinal_16_SP of 1000 - 300 = 700 ms at
            // each end. A half-speed of 300 or less gives no end pause.
            iTiming = newLedEffectConfig.Speed / 2 / iStep;
            iFinal_16_SP = newLedEffectConfig.Speed / 2 - LedAction_fin_16_SP_OffSet[Math.Min(ThreadEffectConfig.spLevel, 5)];
            // The first frame uses the original color at its own lightness. The dimming loop then
            // starts from 0.5, whatever that lightness was.
            CorsairSetColor(newColor);
            if (iFinal_16_SP > 0)
            {
                Thread.Sleep(iFinal_16_SP);
            }
            while (true)
            {
                if (bIslighten)
                {
                    // Darkens: after 25 steps max_Light has fallen from 0.5 to about 0, and the
                    // next pass brightens it back.
                    for (int i = iStep - 1; i > -1; i--)
                    {
                        max_Light -= step;
                        newColor = ColorUtil.HSL2RGB(h, s, max_Light);
                        CorsairSetColor(newColor);
                        Thread.Sleep(iTiming);
                    }
                    bIslighten = false;
                    if (iFinal_16_SP > 0)
                    {
                        Thread.Sleep(iFinal_16_SP);
                    }
                }
                else
                {
                    for (int i = 1; i < iStep + 1; i++)
                    {
                        max_Light += step;
                        newColor = ColorUtil.HSL2RGB(h, s, max_Light);
                        CorsairSetColor(newColor);
                        Thread.Sleep(iTiming);
                    }
                    bIslighten = true;

                    if (iFinal_16_SP > 0)
                    {
                        Thread.Sleep(iFinal_16_SP);
                    }
                }
            }
        }

        /// <summary>
        /// Flash loop. It lights the color for iOnTiming and goes black for the rest of
        /// iDestTiming, once for a single flash or twice for a double flash. It then waits out
        /// whatever is left of iOffTiming.
        /// </summary>
        private void LedEffFlashThd(UleLedEffectConfig newLedEffectConfig)
        {
            int iOnTiming, iDestTiming;
            int iOffTiming, rpeatTiming, iForceWait;
            iOnTiming = iDestTiming = 0;
            iOffTiming = rpeatTiming = iForceWait = 0;

            int iLoop = 1;
            Color newColor = Color.Black;

            if (ThreadEffectConfig.IsDoubleFlash == false)
            {
                iLoop = 1;
                // The row is chosen by spLevel, which SetLedEffect keeps in 0..9. By the
                // arithmetic below, column 0 is the on time, column 1 the on-plus-off time of one
                // flash, and column 2 the whole cycle.
                iOnTiming = LEDTiming.FlashTiming[ThreadEffectConfig.spLevel, 0];
                iDestTiming = LEDTiming.FlashTiming[ThreadEffectConfig.spLevel, 1];
                iOffTiming = LEDTiming.FlashTiming[ThreadEffectConfig.spLevel, 2];
            }
            else
            {
                iLoop = 2;
                iOnTiming = LEDTiming.DFlashTiming[ThreadEffectConfig.spLevel, 0];
                iDestTiming = LEDTiming.DFlashTiming[ThreadEffectConfig.spLevel, 1];
                iOffTiming = LEDTiming.DFlashTiming[ThreadEffectConfig.spLevel, 2];
            }

            // If a row held 100, 300 and 1000, a single flash would be 100 ms on, 200 ms off and
            // then a 700 ms extra wait. A double flash would wait 1000 - 600 = 400 ms after its
            // two flashes.
            rpeatTiming = iDestTiming - iOnTiming;
            iForceWait = iOffTiming - iDestTiming * iLoop;

            newColor = Color.FromArgb(newLedEffectConfig.LedColor.Red, newLedEffectConfig.LedColor.Green, newLedEffectConfig.LedColor.Blue);

            while (true)
            {

                for (int i = 0; i < iLoop; i++)
                {
                    CorsairSetColor(newColor);
                    Thread.Sleep(iOnTiming);
                    CorsairSetColor(Color.Black);
                    Thread.Sleep(rpeatTiming);
                }
                // When the cycle is no longer than the flashes, the wait is zero or negative and
                // is skipped.
                if (iForceWait > 0)
                {
                    Thread.Sleep(iForceWait);
                }
            }
        }

        /// <summary>
        /// Rainbow loop. Each frame it takes the next color from an HSLObject, paints it, and
        /// sleeps with timings from row spLevel of LEDTiming.Mem_CycleTiming.
        /// </summary>
        private void LedEffRainbowThd(UleLedEffectConfig newLedEffectConfig)
        {
            int step = 0;
            int TotalTiming4FinalCycle = 0;
            int spLevel;

            int iIntervalTime, iFinalWait, iStep;
            int HSLColor = 0;
            Color resultColor = Color.Black;


            // change to adjust Speed variable to Spped level.
            if (newLedEffectConfig.Speed <= 0)
                spLevel = 0;
            else if (newLedEffectConfig.Speed >= 9)
                spLevel = 9;
            else
                spLevel = newLedEffectConfig.Speed;

            //recalculate the total time for all loops later
            step = 3;//need to recalculate  

            // With step 3 there are 10 frames per 30 counter units. Column 1 of the row is split
            // across those 10 frames, and iFinalWait is column 0 minus column 1.
            iStep = 30 / step;
            iIntervalTime = LEDTiming.Mem_CycleTiming[spLevel, 1] / iStep;
            iFinalWait = LEDTiming.Mem_CycleTiming[spLevel, 0] - LEDTiming.Mem_CycleTiming[spLevel, 1];

            // for fixing rainbow LED freeze issue.
            HSLObject HSL = new HSLObject();
            HSL.Init_Obj(0, 9, step);
            while (true)
            {
                // Unpacks the ARGB int into its four bytes and rebuilds the same color from them.
                HSLColor = HSL.GetColor().ToArgb();
                resultColor = Color.FromArgb((byte)(HSLColor >> 24), (byte)(HSLColor >> 16), (byte)(HSLColor >> 8), (byte)HSLColor);

                CorsairSetColor(resultColor);
                // The counter advances by 3 and wraps at 360, so one cycle is 120 frames. On the
                // 12 frames where it is a multiple of 30, including the first, the loop sleeps
                // iFinalWait instead of iIntervalTime.
                if (TotalTiming4FinalCycle % 30 != 0)
                    Thread.Sleep(iIntervalTime);
                else
                    Thread.Sleep(iFinalWait);

                TotalTiming4FinalCycle += step;
                if (TotalTiming4FinalCycle == 360)
                    TotalTiming4FinalCycle = 0;
            }
        }

        private void GalaxModeLedEffAuroraThd(UleLedEffectConfig newLedEffectConfig)
        {
        }

        /// <summary>
        /// Aborts the effect thread and clears the reference, but only if the thread is still
        /// running. A thread that has already ended keeps its reference until the next assignment.
        /// </summary>
        private void StopLedEffectThread()
        {
            if (ThreadEffectConfig.gModeLedEffThd != null)
            {
                if (ThreadEffectConfig.gModeLedEffThd.IsAlive == true)
                {
                    ThreadEffectConfig.gModeLedEffThd.Abort();
                    ThreadEffectConfig.gModeLedEffThd = null;
                }
            }
        }
        #endregion helper methods
    }
}
