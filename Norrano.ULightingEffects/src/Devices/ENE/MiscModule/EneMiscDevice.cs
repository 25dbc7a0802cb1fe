/*
 * Controls the LEDs of miscellaneous devices through EneNativeMethods. The constructor probes each
 * vendor type natively, fills DeviceList with the vendors found, and sets IsSupported when any
 * were found; the three Set methods return 4317 when it is false. SetLedEffect targets all devices
 * and SetSingleDeviceLedEffectEx one device by index: Off and Still are sent once, while Breath,
 * Flash, DoubleFlash and Auto run as endless background loops. Before starting a loop, a setter
 * aborts the previous one through StopLedEffectThread and sets the shared sp_level and
 * IsDoubleFlash, plus ActiveDeviceIndex for one device. SetSingleDeviceLedEffect passes modes to
 * the hardware without threads.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Security.AccessControl;
using System.Threading;
using Norrano.ULightingEffects.Drawing;
using Norrano.ULightingEffects.Utilities;
using Microsoft.Win32;

namespace Norrano.ULightingEffects.Devices.ENE.MiscModule
{
    /// <summary>
    ///  硬碟插槽 EneMisc Class
    /// </summary>
    public class EneMiscDevice : IUleDevice
    {
        #region variable
        /// <summary>
        /// Written by SetLedEffect and SetSingleDeviceLedEffectEx before any thread starts; the
        /// flash loops read it once on entry to choose between single and double timing and between
        /// one and two flashes per period.
        /// </summary>
        private bool IsDoubleFlash { get; set; }
        /// <summary>
        /// Refers to the most recently started effect thread, so any later Set call or DarkOff can
        /// abort it; StopLedEffectThread clears it only after aborting a live thread.
        /// </summary>
        private Thread gModeLedEffThd { get; set; }
        #endregion

        #region Property
        public bool IsSupported { get; set; }
        public UleMemDeviceVendor Vendor { get; set; }
        public UleDeviceTypes Type { get; set; }
        public string Manufacturer { get; set; }
        /// <summary>
        /// Holds the last vendor assigned during probing; after a JMICRON slot query it is the
        /// vendor of the last non-empty slot.
        /// </summary>
        public UleMiscDeviceVendor Vendor4Misc { get; set; }
        /// <summary>
        /// One UleMiscDeviceVendor per detected device, in probe order; its count bounds the index
        /// the single-device setters accept and decides IsSupported.
        /// </summary>
        public ArrayList DeviceList;
        /// <summary>
        /// Set by SetSingleDeviceLedEffectEx after its range check; the single-device loops read it
        /// on every native call rather than copying it at start.
        /// </summary>
        public int ActiveDeviceIndex { get; set; }
        #endregion

        /// <summary>
        /// Last speed level asked for, limited to 0..9 (a newSpeed of -1 keeps it). The flash loops index their
        /// timing tables with it, and the breath loops use it to pick a hold offset.
        /// </summary>
        private int sp_level { get; set; }

        /// <summary>
        /// Probes the hardware once; a thrown exception is logged, clears IsSupported and ends
        /// probing for the remaining vendor types.
        /// </summary>
        public EneMiscDevice()
        {
            this.IsDoubleFlash = false;
            this.IsSupported = false;
            this.DeviceList = new ArrayList();
            // Level 6 selects the flash timing rows until a setter passes a speed other than -1.
            sp_level = 6;

            try
            {

                Vendor = UleMemDeviceVendor.ENE; //one can replace "ene" with a value from the UleMemDeviceVendor enum i.e. Vendor = UleMemDeviceVendor.G_SKILL;

                // Runs before any probing, so if it throws, the catch skips every vendor check and
                // the device stays unsupported.
                SetCOMRegister();

                // Enum.GetValues yields the vendor values in ascending order and each is checked
                // once; Unknown is skipped, and only a native result of 1 counts as present.
                foreach (int iType in Enum.GetValues(typeof(UleMiscDeviceVendor)))
                {
                    int iRet;

                    if (iType == (int)UleMiscDeviceVendor.Unknown)
                        continue;

                    iRet = EneNativeMethods.MiscellaneousDeviceCheck(iType);
                    if (iRet == 1)
                    {
                        // A found FLEXMIX or DATABYTE type continues the foreach and adds nothing;
                        // those vendors reach DeviceList only through the JMICRON slot query
                        // below.
                        switch (iType)
                        {
                            case (int)UleMiscDeviceVendor.ENE:
                                this.Vendor4Misc = UleMiscDeviceVendor.ENE;
                                break;
                            case (int)UleMiscDeviceVendor.Unknown:
                                this.Vendor4Misc = UleMiscDeviceVendor.Unknown;
                                break;
                            case (int)UleMiscDeviceVendor.WD_D50:
                                this.Vendor4Misc = UleMiscDeviceVendor.WD_D50;
                                break;
                            case (int)UleMiscDeviceVendor.JMICRON:
                                this.Vendor4Misc = UleMiscDeviceVendor.JMICRON;
                                break;
                            case (int)UleMiscDeviceVendor.FLEXMIX:
                                continue;
                            case (int)UleMiscDeviceVendor.DATABYTE:
                                continue;
                            case (int)UleMiscDeviceVendor.WD_P40:
                                this.Vendor4Misc = UleMiscDeviceVendor.WD_P40;
                                break;
                            case (int)UleMiscDeviceVendor.SureFire:
                                this.Vendor4Misc = UleMiscDeviceVendor.SureFire;
                                break;
                            case (int)UleMiscDeviceVendor.EC_MousePad:
                                this.Vendor4Misc = UleMiscDeviceVendor.EC_MousePad;
                                break;
                            default:
                                this.Vendor4Misc = UleMiscDeviceVendor.Unknown;
                                break;
                        }

                        // The JMICRON query reports up to three slots; each slot other than -1 is
                        // mapped by GetActiveVender and appended, so one probe adds zero to three
                        // entries, e.g. slots (4, -1, 6) add JMICRON then DATABYTE.
                        if (iType == (int)UleMiscDeviceVendor.JMICRON)
                        {
                            int iVal_device1 = -1, iVal_device2 = -1, iVal_device3 = -1;
                            bool bIsOk;
                            // Each ref slot starts at -1, so a slot the native call leaves
                            // untouched counts as empty.
                            bIsOk = EneNativeMethods.AAC_PCIeSSD_GetArrayListIndex(ref iVal_device1, ref iVal_device2, ref iVal_device3);
                            // When the slot query fails, this vendor adds no entry and probing
                            // moves on to the next vendor type.
                            if (bIsOk != true)
                                continue;

                            if (iVal_device1 != -1)
                            {
                                Vendor4Misc = GetActiveVender(iVal_device1);
                                DeviceList.Add(Vendor4Misc);
                            }


                            if (iVal_device2 != -1)
                            {
                                Vendor4Misc = GetActiveVender(iVal_device2);
                                DeviceList.Add(Vendor4Misc);
                            }

                            if (iVal_device3 != -1)
                            {
                                Vendor4Misc = GetActiveVender(iVal_device3);
                                DeviceList.Add(Vendor4Misc);
                            }
                        }
                        else
                        {
                            this.DeviceList.Add(Vendor4Misc);
                        }

                        //CheckFunction
                        this.Type = UleDeviceTypes.PCIeSSDModule;                        
                    }
                }                    
            }
            catch (Exception ex)
            {
                LogFile.wrLog(String.Format("EneMiscDevice get exception = " + ex.Message), true);
                IsSupported = false;
            }

            // Sits after the catch, so entries added before an exception still make the device
            // supported.
            if (DeviceList.Count > 0)
            {
                IsSupported = true;
            }
        }        

        /// <summary>
        /// Any value other than 4, 5 or 6 maps to Unknown, and the caller still appends it to
        /// DeviceList.
        /// </summary>
        private UleMiscDeviceVendor GetActiveVender (int iValue)
        {
            UleMiscDeviceVendor vendor;
            switch(iValue)
            {
                case 4:
                    vendor = UleMiscDeviceVendor.JMICRON;
                    break;
                case 5:
                    vendor = UleMiscDeviceVendor.FLEXMIX;
                    break;
                case 6:
                    vendor = UleMiscDeviceVendor.DATABYTE;
                    break;
                default:
                    vendor = UleMiscDeviceVendor.Unknown;
                    break;
            }
            return vendor;
        }
        #region method

        /// <summary>
        /// Opens the InprocServer32 key of one COM class in the 32-bit registry view under HKLM
        /// with full control and sets ThreadingModel to Both; a missing key writes nothing, while
        /// lacking rights makes OpenSubKey throw.
        /// </summary>
        private void SetCOMRegister()
        {
            RegistryKey inprocServerKey = Registry.LocalMachine
                               .OpenSubKey(@"SOFTWARE\Classes\Wow6432Node\CLSID\{2FDB11F0-F1B9-47FE-A96F-1620D200F834}\InprocServer32", RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

            if (inprocServerKey != null)
            {
                inprocServerKey.SetValue("ThreadingModel", "Both", RegistryValueKind.String);
                inprocServerKey.Flush();
                inprocServerKey.Close();
                inprocServerKey = null;
            }        
        }

        /// <summary>
        /// Applies an effect to all devices with AAC_PCIeSSD_SetMode and returns 0 once the support
        /// check passes. The use of newSpeed depends on the mode: Still passes it raw, Breath
        /// indexes ENE_PCIE_PluseTiming with it (negatives become 0), and Flash and Auto clamp it
        /// to 0..9. sp_level keeps its own clamped copy for the loops.
        /// </summary>
        public uint SetLedEffect(UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed)
        {
            uint iRet = 0;
            // FromArgb(int) unpacks an ARGB value; only R, G and B are used below, so the alpha
            // byte has no effect.
            Color ledcolor = Color.FromArgb(newColor);
            EneLedMode eneLedMode = EneLedMode.Unspecified;
            UleLedEffectConfig effectCfg = new UleLedEffectConfig(0, ledcolor, 0);

            if (IsSupported == false)
            {
                iRet = 4317u;
                return iRet;
            }

            // A speed of -1 leaves sp_level at its previous value, so the flash loops keep their
            // last rate.
            if (newSpeed != -1)
                sp_level = Math.Min(Math.Max(newSpeed, 0), 9);

            //關閉之前模式的背景執行續
            StopLedEffectThread();

            eneLedMode = ConvertToEne_LedMode(effectMode);

            // Has to be written before the flash thread starts, because the loop reads the flag
            // only once on entry.
            if (eneLedMode == EneLedMode.DoubleFlash)
                IsDoubleFlash = true;
            else
                IsDoubleFlash = false;

            if (ledcolor.R >= 0 && ledcolor.G >= 0 && ledcolor.B >= 0)
            {
                effectCfg.LedColor.Red = ledcolor.R;
                effectCfg.LedColor.Green = ledcolor.G;
                effectCfg.LedColor.Blue = ledcolor.B;
            }

            effectCfg.Brightness = newBrightness;

            switch (eneLedMode)
            {
                case EneLedMode.OFF:
                    // Off sends black with speed 0 but keeps the caller's brightness.
                    EneNativeMethods.AAC_PCIeSSD_SetMode((int)UleLightingEffectModes.Off, 0, 0, 0, 0, newBrightness);
                    break;
                case EneLedMode.Still:
                    EneNativeMethods.AAC_PCIeSSD_SetMode((int)eneLedMode, effectCfg.LedColor.Red, effectCfg.LedColor.Green,
                        effectCfg.LedColor.Blue, newSpeed, newBrightness);
                    break;
                case EneLedMode.Breath:
                    {
                        if (newSpeed < 0)
                            newSpeed = 0;
                        // Breath speed becomes a period taken from the timing table; the breath
                        // loop halves it to get its step delay and end hold.
                        effectCfg.Speed = LEDTiming.ENE_PCIE_PluseTiming[newSpeed];

                        // The lambda captures this call's effectCfg, so the loop keeps these
                        // settings until a later setter aborts it.
                        this.gModeLedEffThd = new System.Threading.Thread(o => { EneModeLedEffBreathThd(effectCfg); });
                        // Marking it background lets the process exit even though the loop never
                        // returns on its own.
                        this.gModeLedEffThd.IsBackground = true;
                        this.gModeLedEffThd.Start();
                    }
                    break;
                case EneLedMode.Flash:
                case EneLedMode.DoubleFlash:
                    {
                        if (newSpeed < 0)
                            newSpeed = 0;
                        // This clamped value is not used for timing: the flash loops index their
                        // tables with sp_level instead.
                        effectCfg.Speed = (newSpeed > 9) ? 9 : newSpeed;

                        this.gModeLedEffThd = new System.Threading.Thread(o => { EneModeLedEffFlashThd(effectCfg); });
                        this.gModeLedEffThd.IsBackground = true;
                        this.gModeLedEffThd.Start();
                    }
                    break;
                case EneLedMode.Auto:
                    {
                        if (newSpeed < 0)
                            newSpeed = 0;
                        // The Auto loop uses Speed both as its hue step (2..5, else 1) and as the
                        // Mem_CycleTiming row.
                        effectCfg.Speed = (newSpeed > 9) ? 9 : newSpeed;

                        this.gModeLedEffThd = new System.Threading.Thread(o => { EneModeLedEffAutoThd(effectCfg); });
                        this.gModeLedEffThd.IsBackground = true;
                        this.gModeLedEffThd.Start();
                    }
                    break;
                case EneLedMode.Wave:
                    // Runs on the caller's thread, so SetLedEffect blocks for the 3.3 s sleep
                    // before Rainbow is sent.
                    EneModeLedEffWaveThd(effectCfg);
                    break;
                case EneLedMode.Unspecified:
                    break;
                default:
                    EneNativeMethods.AAC_PCIeSSD_SetMode((int)UleLightingEffectModes.Still, effectCfg.LedColor.Red, effectCfg.LedColor.Green,
                        effectCfg.LedColor.Blue, newSpeed, newBrightness);
                    break;
            }

            return iRet;
        }

        /// <summary>
        /// Per-device twin of SetLedEffect. The index must lie in 0..DeviceList.Count-1, otherwise
        /// 4317 is returned with nothing changed, and it is stored in ActiveDeviceIndex for the
        /// single-device loops. Unlike the all-device method, Wave also runs on a background thread
        /// here, so the call returns without waiting.
        /// </summary>
        public uint SetSingleDeviceLedEffectEx(int activedeviceindex, UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed)
        {
            uint iRet = 0;
            Color ledcolor = Color.FromArgb(newColor);
            EneLedMode eneLedMode = EneLedMode.Unspecified;
            UleLedEffectConfig effectCfg = new UleLedEffectConfig(0, ledcolor, 0);

            if (IsSupported == false)
            {
                iRet = 4317u;
                return iRet;
            }

            if (activedeviceindex < 0 || activedeviceindex >= DeviceList.Count)
            {
                iRet = 4317u;
                return iRet;
            }

            ActiveDeviceIndex = activedeviceindex;

            if (newSpeed != -1)
                sp_level = Math.Min(Math.Max(newSpeed, 0), 9);

            //關閉之前模式的背景執行續
            StopLedEffectThread();

            eneLedMode = ConvertToEne_LedMode(effectMode);

            if (eneLedMode == EneLedMode.DoubleFlash)
                IsDoubleFlash = true;
            else
                IsDoubleFlash = false;

            if (ledcolor.R >= 0 && ledcolor.G >= 0 && ledcolor.B >= 0)
            {
                effectCfg.LedColor.Red = ledcolor.R;
                effectCfg.LedColor.Green = ledcolor.G;
                effectCfg.LedColor.Blue = ledcolor.B;
            }

            effectCfg.Brightness = newBrightness;

            switch (eneLedMode)
            {
                
                case EneLedMode.OFF:
                    EneNativeMethods.AAC_PCIeSSD_SetMode((int)UleLightingEffectModes.Off, 0, 0, 0, 0, newBrightness);
                    break;
                case EneLedMode.Still:
                    EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(activedeviceindex, (int)eneLedMode, effectCfg.LedColor.Red, effectCfg.LedColor.Green,
                        effectCfg.LedColor.Blue, newSpeed, newBrightness);
                    break;
                case EneLedMode.Breath:
                    {
                        if (newSpeed < 0)
                            newSpeed = 0;
                        effectCfg.Speed = LEDTiming.ENE_PCIE_PluseTiming[newSpeed];

                        this.gModeLedEffThd = new System.Threading.Thread(o => { EneModeSingleLedEffBreathThd(effectCfg); });
                        this.gModeLedEffThd.IsBackground = true;
                        this.gModeLedEffThd.Start();
                    }
                    break;
                case EneLedMode.Flash:
                case EneLedMode.DoubleFlash:
                    {
                        if (newSpeed < 0)
                            newSpeed = 0;
                        effectCfg.Speed = (newSpeed > 9) ? 9 : newSpeed;

                        this.gModeLedEffThd = new System.Threading.Thread(o => { EneModeLedEffFlashThd_Single(effectCfg); });
                        this.gModeLedEffThd.IsBackground = true;
                        this.gModeLedEffThd.Start();
                    }
                    break;
                case EneLedMode.Auto:
                    {
                        if (newSpeed < 0)
                            newSpeed = 0;
                        effectCfg.Speed = (newSpeed > 9) ? 9 : newSpeed;

                        this.gModeLedEffThd = new System.Threading.Thread(o => { EneModeLedEffAutoThd_Single(effectCfg); });
                        this.gModeLedEffThd.IsBackground = true;
                        this.gModeLedEffThd.Start();
                    }
                    break;
                case EneLedMode.Wave:
                    {
                        if (newSpeed < 0)
                            newSpeed = 0;
                        // Speed is only bounded below here; the wave loop ignores it and sends
                        // speed 0.
                        effectCfg.Speed = newSpeed;
                        this.gModeLedEffThd = new System.Threading.Thread(o => { EneModeLedEffWaveThd_Single(effectCfg); });
                        this.gModeLedEffThd.IsBackground = true;
                        this.gModeLedEffThd.Start();
                    }
                    break;
                case EneLedMode.Unspecified:
                    break;
                default:
                    EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(activedeviceindex, (int)UleLightingEffectModes.Still, effectCfg.LedColor.Red, effectCfg.LedColor.Green,
                        effectCfg.LedColor.Blue, newSpeed, newBrightness);
                    break;
            }

            return iRet;
        }

        /// <summary>
        /// Stops any effect loop, then sends one hardware-driven mode straight to a device without
        /// starting a background thread. Speed levels 0..5 become a signed offset: 0→2, 1→1, 2 and
        /// 3→0, 4→-1, 5→-2. Other values and -1 give 0.
        /// </summary>
        public uint SetSingleDeviceLedEffect(int activedeviceindex, UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed)
        {
            uint iRet = 0;
            Color ledcolor = Color.FromArgb(newColor);
            EneLedMode eneLedMode = EneLedMode.Unspecified;
            int t_speed = 0;

            if (IsSupported == false)
            {
                iRet = 4317u;
                return iRet;
            }

            if (activedeviceindex < 0 || activedeviceindex >= DeviceList.Count)
            {
                iRet = 4317u;
                return iRet;
            }

            if (newSpeed != -1)
            {
                switch (newSpeed)
                {
                    case 0:
                        t_speed = 2;
                        break;
                    case 1:
                        t_speed = 1;
                        break;
                    case 2:
                        t_speed = 0;
                        break;
                    case 3:
                        t_speed = 0;
                        break;
                    case 4:
                        t_speed = -1;
                        break;
                    case 5:
                        t_speed = -2;
                        break;
                    default:
                        t_speed = 0;
                        break;
                }                
            }
            //關閉之前模式的背景執行續
            StopLedEffectThread();

            eneLedMode = ConvertToEne_LedMode(effectMode);

            // Off and the Rainbow fallback send UleLightingEffectModes numbers, while the five
            // listed modes send their EneLedMode numbers; Wave is the only mapped mode left for
            // the fallback. Unlike the Ex method, this leaves ActiveDeviceIndex unchanged.
            if (eneLedMode == EneLedMode.OFF)
                EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(activedeviceindex, (int)UleLightingEffectModes.Off, 0, 0, 0, 0, newBrightness);
            else if (eneLedMode == EneLedMode.Still 
                || eneLedMode == EneLedMode.Breath
                || eneLedMode == EneLedMode.Flash
                || eneLedMode == EneLedMode.DoubleFlash
                || eneLedMode == EneLedMode.Auto)
                EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(activedeviceindex, (int)eneLedMode, ledcolor.R, ledcolor.G,
                    ledcolor.B, t_speed, newBrightness);
            else
                EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(activedeviceindex, (int)UleLightingEffectModes.Rainbow, ledcolor.R, ledcolor.G,
                    ledcolor.B, t_speed, newBrightness);                

            return iRet;
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Aborts any loop, then blanks every device by sending Still with black and brightness 0
        /// rather than the Off mode; it skips the support check and always returns 0.
        /// </summary>
        public uint DarkOff()
        {
            int iRet = 0;
            StopLedEffectThread();
            EneNativeMethods.AAC_PCIeSSD_SetMode((int)EneLedMode.Still, 0, 0, 0, 0, 0); //Dark OFF
            return (uint)iRet;
        }

        /// <summary>
        /// Aborts only a live thread and clears the reference right after Abort, without waiting
        /// for the thread to end; a finished thread's reference is kept until the next start
        /// replaces it.
        /// </summary>
        private void StopLedEffectThread()
        {
            //關閉之前模式的背景執行緒
            if (gModeLedEffThd != null && gModeLedEffThd.IsAlive)
            {
                gModeLedEffThd.Abort();
                gModeLedEffThd = null;
            }
        }
        #region EneMisc Effect

        /// <summary>
        /// Cycle becomes Auto and Rainbow becomes Wave; the setters switch on the result and send
        /// it cast to int as the native mode number.
        /// </summary>
        private EneLedMode ConvertToEne_LedMode(UleLightingEffectModes iPattern)
        {
            switch (iPattern)
            {
                case UleLightingEffectModes.Off:
                    return EneLedMode.OFF;
                case UleLightingEffectModes.Still:
                    return EneLedMode.Still;
                case UleLightingEffectModes.Breath:
                    return EneLedMode.Breath;
                case UleLightingEffectModes.Flash:
                    return EneLedMode.Flash;
                case UleLightingEffectModes.DFlash:
                    return EneLedMode.DoubleFlash;
                case UleLightingEffectModes.Cycle:
                    return EneLedMode.Auto;
                case UleLightingEffectModes.Rainbow:
                    return EneLedMode.Wave;
                default://不合格的預設
                    return EneLedMode.Still;
            }
        }

        /// <summary>
        /// Emulates breathing on ActiveDeviceIndex by stepping HSL lightness from 0.5 down by 0.02
        /// per step for 25 steps to 0, holding, then back up to 0.5, forever. Hue and saturation
        /// come from the configured color, and its own lightness is discarded.
        /// </summary>
        private void EneModeSingleLedEffBreathThd(UleLedEffectConfig newLedEffectConfig)
        {
            bool bUp = true;
            int i = 0;
            int half_level = 25;
            int delay_t = 0;
            int show_t = 100;
            double hslH = 0;
            double hslS = 0;
            double hslL = 0;
            double hslL_v = 0.5;
            double hslL_diff = 0.02;
            Color orgColor = Color.FromArgb(0, 0, 0);
            orgColor = Color.FromArgb((int)Convert.ToUInt32(newLedEffectConfig.LedColor));
            ColorUtil.RGB2HSL(orgColor, out hslH, out hslS, out hslL);

            ushort[] sp_delta = { 300, 300, 300, 300, 300,300 };
            // Speed holds the table period: e.g. 3000 gives 1500 / 25 = 60 ms per step and 1500 -
            // 300 = 1200 ms hold at each end; a hold of 0 or less is skipped.
            delay_t = (newLedEffectConfig.Speed / 2) / half_level;
            int array_id = sp_level;
            // Every sp_delta entry is 300, so capping the index at 5 keeps the lookup in range
            // without changing the result.
            if (sp_level >= 6) array_id = 5;
            show_t = newLedEffectConfig.Speed / 2 - sp_delta[array_id];

            // Shows the original color once first; the first downward step then starts from
            // lightness 0.48, whatever the color's own lightness was.
            EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(ActiveDeviceIndex, (int)EneLedMode.Still, orgColor.R, orgColor.G, orgColor.B, 0, newLedEffectConfig.Brightness);
            if (show_t > 0)
                Thread.Sleep(show_t);
            while (true)
            {
                if (bUp == true)
                {
                    for (i = half_level - 1; i > -1; i--)
                    {
                        hslL_v -= hslL_diff;
                        orgColor = ColorUtil.HSL2RGB(hslH, hslS, hslL_v);
                        EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(ActiveDeviceIndex, (int)EneLedMode.Still, orgColor.R, orgColor.G, orgColor.B, 0, newLedEffectConfig.Brightness);
                        Thread.Sleep(delay_t);
                    }
                    bUp = false;
                    if (show_t > 0)
                        Thread.Sleep(show_t);
                }
                else

                {
                    for (i = 1; i < half_level + 1; i++)
                    {
                        // Ramps back up by the same 25 steps, so lightness returns to 0.5 before
                        // the hold and the next descent.
                        hslL_v += hslL_diff;
                        orgColor = ColorUtil.HSL2RGB(hslH, hslS, hslL_v);
                        EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(ActiveDeviceIndex, (int)EneLedMode.Still, orgColor.R, orgColor.G, orgColor.B, 0, newLedEffectConfig.Brightness);
                        Thread.Sleep(delay_t);
                    }
                    bUp = true;
                    if (show_t > 0)
                        Thread.Sleep(show_t);
                }
            };
        }

        /// <summary>
        /// Flashes ActiveDeviceIndex in the configured color, taking on, off and loop times from
        /// row sp_level of the single or double flash table. Each flash is lit for on and dark for
        /// off minus on, and after one or two flashes the loop waits out the rest of the period.
        /// </summary>
        private void EneModeLedEffFlashThd_Single(UleLedEffectConfig newLedEffectConfig)
        {
            int i = 0, onDuration, offDuration, loopDuration, diffTimeOffOn, times_loop;
            onDuration = 0;
            offDuration = 0;
            loopDuration = 0;
            diffTimeOffOn = 0;
            times_loop = 0;

            times_loop = 1;

            if (!IsDoubleFlash)
            {
                times_loop = 1;
                onDuration = LEDTiming.SSD_FlashTiming[sp_level, 0];
                offDuration = LEDTiming.SSD_FlashTiming[sp_level, 1];
                loopDuration = LEDTiming.SSD_FlashTiming[sp_level, 2];
            }
            else
            {
                times_loop = 2;//DDR double flash 比照hardware tcon閃(每調變化閃關2次); DDR單調速度 比照 hardware 單調 double flash
                onDuration = LEDTiming.DDR_DFlashTiming[sp_level, 0];
                offDuration = LEDTiming.DDR_DFlashTiming[sp_level, 1];
                loopDuration = LEDTiming.DDR_DFlashTiming[sp_level, 2];
            }
            //計算每次閃的"開"及"關"時間
            diffTimeOffOn = offDuration - onDuration;
            // The pause is loop minus off per flash, so a period totals the table's loop time when
            // the pause is positive: e.g. on 100, off 300, loop 1000 gives 100 lit, 200 dark and
            // 700 pause for a single flash, or two lit-dark pairs and a 400 pause for a double.
            loopDuration = loopDuration - (offDuration * times_loop); //loop period

            while (true)
            {
                for (i = 0; i < times_loop; i++)
                {
                    EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(ActiveDeviceIndex, (int)EneLedMode.Still, newLedEffectConfig.LedColor.Red, newLedEffectConfig.LedColor.Green, newLedEffectConfig.LedColor.Blue, 0, newLedEffectConfig.Brightness);
                    Thread.Sleep(onDuration);

                    EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(ActiveDeviceIndex, (int)UleLightingEffectModes.Off, 0, 0, 0, 0, newLedEffectConfig.Brightness);
                    Thread.Sleep(diffTimeOffOn);
                }

                if (loopDuration > 0)
                {
                    Thread.Sleep(loopDuration);
                }
            }
        }

        /// <summary>
        /// Cycles colors on ActiveDeviceIndex by reading an HSLObject each pass. speed is Speed
        /// when 2..5, else 1, and Speed also picks the Mem_CycleTiming row. The per-pass delay is
        /// that row's first value divided by 30 / speed in integer steps, e.g. speed 3 gives 10, so
        /// 300 becomes 30 ms.
        /// </summary>
        private void EneModeLedEffAutoThd_Single(UleLedEffectConfig newLedEffectConfig)
        {
            int speed = 0, delay = 0, rainbowColor = 0, i = 0, mode = 0;

            Color newRGB = Color.FromArgb(0, 0, 0);

            int speedLevel = newLedEffectConfig.Speed;
            if (speedLevel == 2 || speedLevel == 3 || speedLevel == 4 || speedLevel == 5)
                speed = newLedEffectConfig.Speed;
            else
                speed = 1; //turtle

            mode = newLedEffectConfig.Speed; //misc device的cycle沿用cycling mode search陣列

            int cycle = 30 / speed; // 30Hz refresh

            //計算cycle時間
            delay = LEDTiming.Mem_CycleTiming[mode, 0] / cycle; //full cycle 時間, hardware torch cycle每次選顏色等於300For loop sample ,300mS for one cycle
            rainbowColor = 0;

            HSLObject HSLProg = new HSLObject();

            HSLProg.Init_Obj(0, (uint)newLedEffectConfig.Brightness, speed);

            while (true)//Cycle Mode Background Thread
            {
                int colorTemp;

                colorTemp = HSLProg.GetColor().ToArgb();

                // Rebuilds the same color from its packed ARGB bytes before R, G and B are sent.
                newRGB = Color.FromArgb((byte)(colorTemp >> 24), (byte)(colorTemp >> 16), (byte)(colorTemp >> 8), (byte)(colorTemp));

                EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(ActiveDeviceIndex, (int)EneLedMode.Still, newRGB.R, newRGB.G, newRGB.B, 0, newLedEffectConfig.Brightness);

                if (rainbowColor % 30 != 0)
                    Thread.Sleep(delay);//調色時間
                else
                    Thread.Sleep(i);//停留時間; light show sample,See color 1 time in 1 cycle;hardware torch - There has no delay time,so setting 0. The loop will stay until procedure stop.

                //循環迴圈
                int toNextLoopIterator = 180;   //往下一個color變化階段移動所需的loop次數
                int increseColor;
                // The counter advances by speed below 180, and at or above 180 by speed plus 2, 4
                // or 5 for speeds 1, 3 and 5; past 360 it wraps to 0. E.g. speed 1 steps from 179
                // to 180, then from 180 to 183, which matches 180 + 3 and reinitialises the
                // HSLObject at 184 with rate 4.
                if (rainbowColor < toNextLoopIterator) // +speed step調整顏色 
                    increseColor = speed;//調色速度,0.828度，1.666度，2.500度，4.998度，11.103度，16.662度。依此類推
                else
                {
                    int speedPosition = 0;

                    switch (speed)
                    {
                        case 1:
                            speedPosition = 2; //0x3C
                            break;
                        case 3:
                            speedPosition = 4; //0x50
                            break;
                        case 5:
                            speedPosition = 5; //0x63
                            break;
                        default:
                            break;
                    }

                    increseColor = speed + speedPosition;
                }

                rainbowColor += increseColor;

                if (rainbowColor > 360)
                    rainbowColor = 0;

                //計算下一個階段的數值
                if (rainbowColor == (toNextLoopIterator + increseColor)) // +speed
                {
                    // Restarts the HSLObject just past the 180 mark, with its rate raised by the
                    // current increment; the counter then keeps advancing by that increment.
                    HSLProg.Init_Obj(toNextLoopIterator + increseColor + 1, (uint)newLedEffectConfig.Brightness, (speed + increseColor));
                }
            }
        }

        /// <summary>
        /// 顯示彩虹色
        /// </summary>
        private void EneModeLedEffWaveThd_Single(UleLedEffectConfig newLedEffectConfig)
        {
            // Waits 3.3 s on its own thread, then switches the device to the hardware Rainbow mode
            // with speed 0 and ends after that single call.
            Thread.Sleep(3300);
            EneNativeMethods.AAC_PCIeSSD_SetDeviceMode(ActiveDeviceIndex, (int)UleLightingEffectModes.Rainbow, newLedEffectConfig.LedColor.Red, newLedEffectConfig.LedColor.Green, newLedEffectConfig.LedColor.Blue, 0, newLedEffectConfig.Brightness);
        }

        /// <summary>
        /// All-device version of EneModeSingleLedEffBreathThd: same lightness ramp, step delay and
        /// holds, but each frame goes to every device through AAC_PCIeSSD_SetMode.
        /// </summary>
        private void EneModeLedEffBreathThd(UleLedEffectConfig newLedEffectConfig)
        {
            bool bUp = true;
            int i = 0;
            int half_level = 25;
            int delay_t = 0;
            int show_t = 100;
            double hslH = 0;
            double hslS = 0;
            double hslL = 0;
            double hslL_v = 0.5;
            double hslL_diff = 0.02;
            Color orgColor = Color.FromArgb(0, 0, 0);
            orgColor = Color.FromArgb((int)Convert.ToUInt32(newLedEffectConfig.LedColor));
            ColorUtil.RGB2HSL(orgColor, out hslH, out hslS, out hslL);

            ushort[] sp_delta = { 300, 300, 300, 300, 300, 300 };
            
            delay_t = (newLedEffectConfig.Speed / 2) / half_level;
            int array_id = sp_level;
            if (sp_level >= 6) array_id = 5;
            // show_t is negative for periods under 600, and the holds are then skipped.
            show_t = newLedEffectConfig.Speed / 2 - sp_delta[array_id];

            EneNativeMethods.AAC_PCIeSSD_SetMode((int)EneLedMode.Still, orgColor.R, orgColor.G, orgColor.B, 0, newLedEffectConfig.Brightness);
            if (show_t > 0)
                Thread.Sleep(show_t);
            while (true)
            {
                if (bUp == true)
                {
                    for (i = half_level - 1; i > -1; i--)
                    {
                        hslL_v -= hslL_diff;
                        orgColor = ColorUtil.HSL2RGB(hslH, hslS, hslL_v);
                        EneNativeMethods.AAC_PCIeSSD_SetMode((int)EneLedMode.Still, orgColor.R, orgColor.G, orgColor.B, 0, newLedEffectConfig.Brightness);
                        Thread.Sleep(delay_t);
                    }
                    bUp = false;
                    if (show_t > 0)
                        Thread.Sleep(show_t);
                }
                else
                {
                    for (i = 1; i < half_level + 1; i++)
                    {
                        hslL_v += hslL_diff;
                        orgColor = ColorUtil.HSL2RGB(hslH, hslS, hslL_v);

                        EneNativeMethods.AAC_PCIeSSD_SetMode((int)EneLedMode.Still, orgColor.R, orgColor.G, orgColor.B, 0, newLedEffectConfig.Brightness);
                        Thread.Sleep(delay_t);
                    }

                    bUp = true;
                    if (show_t > 0)
                        Thread.Sleep(show_t);
                }
            }
        }

        /// <summary>
        /// All-device version of EneModeLedEffFlashThd_Single, with the same table lookup and
        /// period arithmetic but sending through AAC_PCIeSSD_SetMode.
        /// </summary>
        private void EneModeLedEffFlashThd(UleLedEffectConfig newLedEffectConfig)
        {
            int i = 0, onDuration, offDuration, loopDuration, diffTimeOffOn, times_loop;
            onDuration = 0;
            offDuration = 0;
            loopDuration = 0;
            diffTimeOffOn = 0;
            times_loop = 0;

            times_loop = 1;

            if (!IsDoubleFlash)
            {
                times_loop = 1;
                onDuration = LEDTiming.SSD_FlashTiming[sp_level, 0];
                offDuration = LEDTiming.SSD_FlashTiming[sp_level, 1];
                loopDuration = LEDTiming.SSD_FlashTiming[sp_level, 2];
            }
            else
            {
                times_loop = 2;//DDR double flash 比照hardware tcon閃(每調變化閃關2次); DDR單調速度 比照 hardware 單調 double flash
                onDuration = LEDTiming.DDR_DFlashTiming[sp_level, 0];
                offDuration = LEDTiming.DDR_DFlashTiming[sp_level, 1];
                loopDuration = LEDTiming.DDR_DFlashTiming[sp_level, 2];
            }
            //計算每次閃的"開"及"關"時間
            diffTimeOffOn = offDuration - onDuration;
            // For DoubleFlash the pause subtracts two off times, so the table's loop value must
            // exceed twice the off value for any pause to occur.
            loopDuration = loopDuration - (offDuration * times_loop); //loop period

            while (true)
            {
                for (i = 0; i < times_loop; i++)
                {
                    EneNativeMethods.AAC_PCIeSSD_SetMode((int)EneLedMode.Still, newLedEffectConfig.LedColor.Red, newLedEffectConfig.LedColor.Green, newLedEffectConfig.LedColor.Blue, 0, newLedEffectConfig.Brightness);
                    Thread.Sleep(onDuration);//DDR_T torch duration time no influence tcon timming behavior,keep kext sleep time

                    EneNativeMethods.AAC_PCIeSSD_SetMode((int)UleLightingEffectModes.Off, 0, 0, 0, 0, newLedEffectConfig.Brightness); //shut off
                    Thread.Sleep(diffTimeOffOn);
                }

                if (loopDuration > 0)
                {
                    Thread.Sleep(loopDuration);
                }
            }
        }

        /// <summary>
        /// All-device version of EneModeLedEffAutoThd_Single; the counter, the reinitialisation at
        /// 180 plus the step, and the wrap past 360 behave the same.
        /// </summary>
        private void EneModeLedEffAutoThd(UleLedEffectConfig newLedEffectConfig)
        {
            int speed = 0, delay = 0, rainbowColor = 0, i = 0, mode = 0;

            Color newRGB = Color.FromArgb(0, 0, 0);

            int speedLevel = newLedEffectConfig.Speed;
            if (speedLevel == 2 || speedLevel == 3 || speedLevel == 4 || speedLevel == 5)
                speed = newLedEffectConfig.Speed;
            else
                speed = 1; //turtle

            mode = newLedEffectConfig.Speed; //misc device的cycle沿用cycling mode search陣列

            // Integer division: speed 1 gives 30, 2 gives 15, 3 gives 10, 4 gives 7 and 5 gives 6,
            // so the same row value yields a different delay for each speed.
            int cycle = 30 / speed; // 30Hz refresh

            //計算cycle時間
            delay = LEDTiming.Mem_CycleTiming[mode, 0] / cycle; //full cycle 時間, hardware torch cycle每次選顏色等於300For loop sample ,300mS for one cycle
            rainbowColor = 0;

            HSLObject HSLProg = new HSLObject();

            HSLProg.Init_Obj(0, (uint)newLedEffectConfig.Brightness, speed);

            while (true)//Cycle Mode Background Thread
            {
                int colorTemp;

                colorTemp = HSLProg.GetColor().ToArgb();

                newRGB = Color.FromArgb((byte)(colorTemp >> 24), (byte)(colorTemp >> 16), (byte)(colorTemp >> 8), (byte)(colorTemp));

                EneNativeMethods.AAC_PCIeSSD_SetMode((int)EneLedMode.Still, newRGB.R, newRGB.G, newRGB.B, 0, newLedEffectConfig.Brightness);

                if (rainbowColor % 30 != 0)
                    Thread.Sleep(delay);//調色時間
                else
                    Thread.Sleep(i);//停留時間; light show sample,See color 1 time in 1 cycle;hardware torch - There has no delay time,so setting 0. The loop will stay until procedure stop.

                //循環迴圈
                int toNextLoopIterator = 180;   //往下一個color變化階段移動所需的loop次數
                int increseColor;
                if (rainbowColor < toNextLoopIterator) // +speed step調整顏色 
                    increseColor = speed;//調色速度,0.828度，1.666度，2.500度，4.998度，11.103度，16.662度。依此類推
                else
                {
                    int speedPosition = 0;

                    switch (speed)
                    {
                        case 1:
                            speedPosition = 2; //0x3C
                            break;
                        case 3:
                            speedPosition = 4; //0x50
                            break;
                        case 5:
                            speedPosition = 5; //0x63
                            break;
                        default:
                            break;
                    }

                    increseColor = speed + speedPosition;
                }

                rainbowColor += increseColor;

                // Wrapping to exactly 0 re-enters the slower below-180 stepping, and since 0 is a
                // multiple of 30, that pass uses the zero-length sleep.
                if (rainbowColor > 360)
                    rainbowColor = 0;

                //計算下一個階段的數值
                if (rainbowColor == (toNextLoopIterator + increseColor)) // +speed
                {
                    HSLProg.Init_Obj(toNextLoopIterator + increseColor + 1, (uint)newLedEffectConfig.Brightness, (speed + increseColor));
                }
            }
        }

        private void EneModeLedEffWaveThd(UleLedEffectConfig newLedEffectConfig)
        {
            // Called synchronously by SetLedEffect; the configured color is sent with Rainbow,
            // with the speed fixed at 0.
            Thread.Sleep(3300);
            EneNativeMethods.AAC_PCIeSSD_SetMode((int)UleLightingEffectModes.Rainbow, newLedEffectConfig.LedColor.Red, newLedEffectConfig.LedColor.Green, newLedEffectConfig.LedColor.Blue, 0, newLedEffectConfig.Brightness);
        }
        #endregion EneMisc Effect
        #endregion method
    }
}
