/*
 * Sets LED effects and runs colour calibration for a motherboard RGB device that can be driven
 * through a USB controller (coll97), a mixed controller (mixCtrlObj), an IT8295 MCU (mcu8295) or
 * IO-port control. Apply dispatches on a numeric option code. It does that option's work and then,
 * unless the option returns early or clears its apply flag, flushes the result through whichever
 * back end is active. Shared fields carry data between callers and these methods: sInfo holds text
 * input and output, lstParam holds LED parameter lists, bInAdvanced marks advanced mode and
 * gen2_strip_cfg receives scan results. Calibration is a sequence: PrepareCorrection picks a
 * divisor or zone for one strip, then CorrectionStep1, 2 and 3 show red, green and blue, and each
 * step does nothing while bCorr is false. Free either runs the wave1 path through Apply(501) or
 * reapplies the stored defRgbEff parameters.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Drawing;
using RGBFI;
using RgbCommon;

namespace RgbMotherboard
{
    public partial class RGB_Motherboard:IRGBDev, ICorrection, IDStripLight
    {
        #region Implementation RGBFI.IRGBDev
        /// <summary>
        /// Returns E_FAIL when the device is not initialised or the option is unknown. Otherwise it
        /// returns SUCCEEDED(stat), where stat holds the last status set by the option or by the
        /// flush. Options 10, 11, 21 to 25, 501 and 502 clear apply so the USB and mix flushes are
        /// skipped. Option 101 returns before reaching the flush at all.
        /// </summary>
        public int Apply(int Option)
        {
            // Starts at 0, so an option that never assigns it and is not flushed through coll97
            // returns SUCCEEDED(0).
            UInt32 stat = 0;
            // Only option 504 uses this, for the index of the comma in sInfo.
            int pos = -1;
            // Options 10 and 11 use this to read and write the MSDL switch state.
            int msdlState = -1;
            // These are the default speed-like arguments for options 503 and 504, and 504 replaces
            // them only when sInfo holds a comma.
            int tempVal = 5;
            int tempVal2 = 8;
            // When this is false, the coll97 and mixCtrlObj flushes at the end are skipped, but
            // the IT8295 ApplySetting still runs.
            bool apply = true;

            // No controller call is made before initialisation, so the caller gets E_FAIL with no
            // side effects.
            if (!bInit)
            {
                return E_FAIL;
            }

            switch(Option)
            {
                // Writes each entry of RGBs as a static colour, using the list index as the LED
                // index. If neither USB nor IT8295 control is active, nothing is written here and
                // only the flush logic runs.
                case 1:
                    bInAdvanced = true;
                    for(int i=0;i< RGBs.Count;i++)
                    {
                        if(bCtrlFromUsb)
                        {
                            set_divis_color_by_usb(i, RGBs[i].RGBtoUInt32());
                        }
                        else if(bUseIT8295)
                        {
                            mcu8295.AdvancedSetMode(
                                    i, IT8295.LMode_8295.Static, RGBs[i].RGBtoUInt32(), 0, 9);
                        }

                    }
                    break;
                // Does no work of its own. Because apply is false, only an IT8295 back end is
                // flushed.
                case 2:
                    apply = false;
                    break;
                // Passes the sInfo text to the active back end's advanced-mode call, and refreshes
                // lstParam from that controller so option 12 can resend it later. The mix path
                // discards the status, and the IO path is used when no controller back end
                // matches.
                case 3:
                    bInAdvanced = true;
                    if (bCtrlFromUsb)
                    {
                        stat = coll97.AdvnacedSetMode(sInfo, iSpecial); //Notice!! iSpecial
                        lstParam = coll97.GetLedParamList();
                    }
                    else if (LedCtrlBy == LED_CTRL_BY.MixType1)
                    {
                        mixCtrlObj.AdvnacedSetMode(sInfo, 0);
                        lstParam = mixCtrlObj.GetLedParamList();
                    }
                    else if(bUseIT8295)
                    {
                        stat = mcu8295.jsAdvancedSetMode(sInfo);
                        lstParam = mcu8295.GetLedParamList();
                    }
                    else
                    {
                        SetIoLedMode(sInfo);
                    }

                    break;
                // Clears coll97's stored parameters without flushing them to the device.
                case 4:
                    coll97.ClearParameter();
                    apply = false;
                    break;
                // Does no work of its own, so this option is a plain flush through the active back
                // end.
                case 5:
                    break;
                // Stops only the scene tasks before the flush. Option 7 also stops the digital LED
                // effect and the ARGB20 tasks.
                case 6:
                    coll97.StopScnTasks();
                    break;
                case 7:
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();
                    coll97.StopScnTasks();
                    break;
                // Options 8 and 9 start the ARGB20 advanced effect on strip 0 and strip 1
                // respectively, and then flush.
                case 8:
                    coll97.StartARGB20AdvEffect(IT8297_5702.LED_Strip.Strip_0);
                    break;
                case 9:
                    coll97.StartARGB20AdvEffect(IT8297_5702.LED_Strip.Strip_1);
                    break;
                // Reports the firmware MSDL switch state back through sInfo as text, for example
                // "0" or "1". It writes "99" when coll97 reports no MCU, and apply is cleared
                // because nothing is sent.
                case 10:
                    if (coll97.McuCount>0)
                    {
                        msdlState = coll97.GetFwMSDLSwitchState();
                        this.sInfo = msdlState.ToString();
                    }
                    else
                    {
                        this.sInfo = "99";
                    }
                    apply = false;
                    break;
                // Expects sInfo to hold "0" or "1". Any other number is logged and ignored.
                // int.TryParse returns false on null or non-numeric text, so that input, or a
                // missing MCU, is skipped without a log entry.
                case 11:
                    if(coll97.McuCount>0 && int.TryParse(this.sInfo, out msdlState))
                    {
                        if(msdlState==0 || msdlState==1)
                        {
                            coll97.SetFwMSDLSwitchState(msdlState);
                        }
                        else
                        {
                            LogFile.wrLog("[err_0115]: Apply(), invalid parameter for call SetFwMSDLSwitchState().");
                        }
                    }
                    apply = false;
                    break;
                // Resends the current lstParam, for example one filled by option 3 or by the JSON
                // in options 501 and 502. Only the USB path acts here, and the flush then applies
                // it.
                case 12:
                    bInAdvanced = true;
                    if (bCtrlFromUsb)
                    {
                        stat = coll97.AdvnacedSetMode4(lstParam, iSpecial); //Notice!! iSpecial
                    }
                    break;
                #region 21~25: For Gen2 Furiosa TI LED

                // Each gen2 scan first stops the scene tasks, the digital effect and the ARGB20
                // tasks. It then scans one strip and writes the result into gen2_strip_cfg by
                // reference. The USB path also saves the LED parameters, but the mix path does
                // not.
                case 21:  //MB_PIN_ARGB1
                    if(bCtrlFromUsb)
                    {
                        coll97.StopScnTasks();
                        coll97.StopDigitalLedEffect();
                        coll97.StopARGB20Tasks();

                        coll97.ScanGen2StripLeds(IT8297_5702.LED_Strip.Strip_0);

                        coll97.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
                        coll97.SaveLedParameters();
                    }
                    else if(LedCtrlBy == LED_CTRL_BY.MixType1)
                    {
                        mixCtrlObj.StopScnTasks();
                        mixCtrlObj.StopDigitalLedEffect();
                        mixCtrlObj.StopARGB20Tasks();

                        mixCtrlObj.ScanGen2StripLeds(IT8297_5702.LED_Strip.Strip_0);
                        mixCtrlObj.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
                    }
                    apply = false;
                    break;
                // Does the same as option 21, but scans Strip_1.
                case 22: //MB_PIN_ARGB2
                    if (bCtrlFromUsb)
                    {
                        coll97.StopScnTasks();
                        coll97.StopDigitalLedEffect();
                        coll97.StopARGB20Tasks();

                        coll97.ScanGen2StripLeds(IT8297_5702.LED_Strip.Strip_1);

                        coll97.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
                        coll97.SaveLedParameters();
                    }
                    else if(LedCtrlBy == LED_CTRL_BY.MixType1)
                    {
                        mixCtrlObj.StopScnTasks();
                        mixCtrlObj.StopDigitalLedEffect();
                        mixCtrlObj.StopARGB20Tasks();

                        mixCtrlObj.ScanGen2StripLeds(IT8297_5702.LED_Strip.Strip_1);
                        mixCtrlObj.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
                    }
                    apply = false;
                    break;
                // Options 23 to 25 call coll97 directly with no back-end check and scan Strip_2,
                // Strip_3 and Strip_4 in turn. Each then saves the parameters and skips the flush.
                case 23:
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();

                    coll97.ScanGen2StripLeds(IT8297_5702.LED_Strip.Strip_2);

                    coll97.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
                    coll97.SaveLedParameters();

                    apply = false;
                    break;
                case 24: //MB_PIN_RGB1
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();

                    coll97.ScanGen2StripLeds(IT8297_5702.LED_Strip.Strip_3);

                    coll97.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
                    coll97.SaveLedParameters();
                    apply = false;
                    break;
                case 25: //MB_PIN_RGB2
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();

                    coll97.ScanGen2StripLeds(IT8297_5702.LED_Strip.Strip_4);

                    coll97.UpdateGen2StripCfg(ref this.gen2_strip_cfg);
                    coll97.SaveLedParameters();
                    apply = false;
                    break;
                #endregion
                case 101: // To set LED power state to BIOS.
                    // Int32.Parse throws on a null or non-numeric sInfo. Only 0 and 1 are written,
                    // and after SetLedPwrStateToBios the settings are committed with SaveToBios.
                    // Only the BIOS is written: no controller flush follows, so the effects stay.
                    int newVal2 = Int32.Parse(this.sInfo);
                    if (newVal2 == 0 || newVal2 == 1)
                    {
                        stat = InvkSMBCtrl.SetLedPwrStateToBios(newVal2);
                        stat = InvkSMBCtrl.SaveToBios();
                    }

                    // Returns here and skips the flush. If sInfo was neither 0 nor 1, nothing is
                    // written and stat is still 0.
                    return SUCCEEDED(stat);
                #region 501~510: For Wave1 Furiosa TI LED
                // Non-blank JSON in sInfo replaces lstParam, and blank or null text keeps the
                // earlier list. All running effects are then stopped, direct DLED control is
                // disabled for every strip and parameters are cleared. The LEDs are turned off
                // between two 25 ms pauses, and only after that is a wave1 effect chosen for the
                // board.
                case 501: // To set Round Flash for wave1
                    if(sInfo!=null && !string.IsNullOrEmpty(sInfo) && !string.IsNullOrWhiteSpace(sInfo))
                    {
                        lstParam = (List<LEDParam>)Json_Fun.From_Json_String(sInfo, typeof(List<LEDParam>));
                    }

                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();
                    coll97.disable_DLED_direct_control(IT8297_5702.SEL_DSTRIP.ALL);
                    coll97.ClearParameter();
                    // The condition never returns true, so SpinUntil just blocks for the whole 25
                    // ms timeout.
                    System.Threading.SpinWait.SpinUntil(() => { return false; },25);
                    coll97.TurnOffLed();
                    System.Threading.SpinWait.SpinUntil(() => { return false; }, 25);
                    // The first matching branch wins. Most entries need both MB_Id and LedIdv4 to
                    // match. chk_platform_for_wave1() is tested after the TUF and notebook entries
                    // but before the ROG-specific ones, so a new entry's position decides whether
                    // it can ever be reached.
                    if (this.MB_Id == MBIdentify.R_ASUS_TUF_GAMING_B760M_PLUS
                        && this.LedIdv4 == 0x027001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1_B760M_PLUS, 0, 0, 9, -1, true);
                    }
                    //X670E TUF
                    else if (this.MB_Id == MBIdentify.R_ASUS_TUF_GAMING_X670E_PLUS
                        && this.LedIdv4 == 0x124001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1_X670E_PLUS, 0, 0, 9, -1, true);
                    }
                    else if(this.MB_Id== MBIdentify.R_ASUS_TUF_GAMING_X670E_PLUS
                        && this.LedIdv4 == 0x123001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1_X670E_PLUS_WIFI, 0, 0, 9, -1, true);
                    }
                    else if(this.MB_Id == MBIdentify.R_ASUS_TUF_GAMING_B660M_PLUS_WIFI
                        && this.LedIdv4 == 0x026001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1_B660M_PLUS_WIFI, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_TUF_GAMING_B660M_PLUS_WIFI
                        && this.LedIdv4 == 0x015001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1_B660M_PLUS_WIFI_2, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_VIVOBOOK_X15_K3500VA340X
                        && this.LedIdv4 == 0x023001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1_ASUS_Notebook_VivobookX15_K3500VA340X, 0, 0, 9, -1, true);
                    }
                    else if (this.chk_platform_for_wave1())
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_ROG && this.LedIdv4 == 0x01B001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1_ROG_Ti21, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_ROG && this.LedIdv4 == 0x029001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1_ROG_Ti31, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_ROG && this.LedIdv4 == 0x028001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1_ROG_Ti31_2, 0, 0, 9, -1, true);
                    }
                    else
                    {
                        // This branch is reached only when none of the earlier matches hit. ROG or
                        // TUF boards with bWave1Support get the generic Wave1. Other vendors are
                        // matched by MB_Id and LedIdv4, or by a lower-cased DeviceName, and
                        // anything left over gets Wave1_Default.
                        if ((this.MB_Id == MBIdentify.R_ASUS_ROG || this.MB_Id == MBIdentify.R_ASUS_TUF)
                            && bWave1Support)
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1, 0, 0, 9, -1, true);
                        }
                        else if(this.MB_Id == MBIdentify.R_NORRANO)
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Wave1_X570GM_DS3H_WF, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_MSI
                            && (LedIdv4 == 0x029001DF || LedIdv4 ==0x02B001DF))
                        {
                            stat =
                               coll97.SetLedEffect(RgbCommon.LMode_8297.MSI_Ti31_70, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_MSI && LedIdv4 == 0x02C001DF)
                        {
                            // This path clears parameters a second time right before the
                            // SteadyOrDynamic effect, and so does the MSI Gen1 path below.
                            coll97.ClearParameter();
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.SteadyOrDynamic, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_ASROCK && LedIdv4 == 0x029001DF)
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Asrock_Ti31, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_BIOSTAR && LedIdv4 == 0x023001DF)
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Biostar_Ti25, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_NORRANO_aorus && this.LedIdv4 == 0x024001DF)
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Norrano_X299_Aorus_Xtreme, 0, 0, 9, -1, true);
                        }
                        else if (this.DeviceName.ToLower() == "x570 aorus xtreme")
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Norrano_X570_Aorus_Xtreme, 0, 0, 9, -1, true);
                        }
                        else if (this.DeviceName.ToLower() == "z390 aorus xtreme waterforce")
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Norrano_z390_aorus_xtreme_waterforce, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_MSI_GEN1 && LedIdv4 == 0x017001DF)
                        {
                            coll97.ClearParameter();
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.SteadyOrDynamic, 0, 0, 9, -1, true); // Gen1 steady/dynamic
                        }
                        else
                        {
                            stat = coll97.SetLedEffect(LMode_8297.Wave1_Default, 0, 0, 9, -1, true);
                        }
                    }

                    this.bInAdvanced = true; // Do not force call ApplySetting in BaseProxy.cs.
                    apply = false; //do not flush command.
                    break;
                // Does the same preparation as option 501, including the JSON into lstParam, the
                // effect stops and the 25 ms pauses around TurnOffLed, but chooses Wave2 effect
                // variants.
                case 502: // To set Round Flash for wave2
                    if (sInfo != null && !string.IsNullOrEmpty(sInfo) && !string.IsNullOrWhiteSpace(sInfo))
                    {
                        lstParam = (List<LEDParam>)Json_Fun.From_Json_String(sInfo, typeof(List<LEDParam>));
                    }


                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();
                    coll97.disable_DLED_direct_control(IT8297_5702.SEL_DSTRIP.ALL);
                    coll97.ClearParameter();
                    System.Threading.SpinWait.SpinUntil(() => { return false; }, 25);
                    coll97.TurnOffLed();
                    System.Threading.SpinWait.SpinUntil(() => { return false; }, 25);
                    // This chain mirrors case 501, except that the chk_platform_for_wave2() test
                    // sits after the LedIdv4-specific ROG matches and the NORRANO match sits
                    // outside the nested fallbacks. Keep the order in mind when adding boards.
                    if (this.MB_Id == MBIdentify.R_ASUS_TUF_GAMING_B760M_PLUS
                        && this.LedIdv4 == 0x027001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2_B760M_PLUS, 0, 0, 9, -1, true);
                    }
                    //X670E TUF
                    else if (this.MB_Id == MBIdentify.R_ASUS_TUF_GAMING_X670E_PLUS
                        && this.LedIdv4 == 0x124001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2_X670E_PLUS, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_TUF_GAMING_X670E_PLUS
                        && this.LedIdv4 == 0x123001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2_X670E_PLUS_WIFI, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_TUF_GAMING_B660M_PLUS_WIFI
                        && this.LedIdv4 == 0x026001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2_B660M_PLUS_WIFI, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_TUF_GAMING_B660M_PLUS_WIFI
                        && this.LedIdv4 == 0x015001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2_B660M_PLUS_WIFI_2, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_VIVOBOOK_X15_K3500VA340X
                        && this.LedIdv4 == 0x023001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2_ASUS_Notebook_VivobookX15_K3500VA340X, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_ROG && this.LedIdv4 == 0x01B001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2_ROG_Ti21, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_ROG && this.LedIdv4 == 0x029001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2_ROG_Ti31, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_ASUS_ROG && this.LedIdv4 == 0x028001DF)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2_ROG_Ti31_2, 0, 0, 9, -1, true);
                    }
                    else if (this.chk_platform_for_wave2())
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2, 0, 0, 9, -1, true);
                    }
                    else if (this.MB_Id == MBIdentify.R_NORRANO)
                    {
                        stat =
                            coll97.SetLedEffect(RgbCommon.LMode_8297.Wave2_X570GM_DS3H_WF, 0, 0, 9, -1, true);
                    }
                    else
                    {
                        // Like the 501 fallback, but the ROG and TUF bWave1Support test is absent
                        // here, and NORRANO is matched earlier. An unmatched board ends on
                        // Wave2_Default.
                        if (this.MB_Id == MBIdentify.R_MSI
                            && (LedIdv4 == 0x029001DF || LedIdv4 == 0x02B001DF))
                        {
                            stat =
                               coll97.SetLedEffect(RgbCommon.LMode_8297.MSI_Ti31_70_Wave2, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_MSI && LedIdv4 == 0x02C001DF)
                        {
                            coll97.ClearParameter();
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.SteadyOrDynamic_wave2, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_ASROCK && LedIdv4 == 0x029001DF)
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Asrock_Ti31_Wave2, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_BIOSTAR && LedIdv4 == 0x023001DF)
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Biostar_Ti25_Wave2, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_NORRANO_aorus && this.LedIdv4 == 0x024001DF)
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Norrano_X299_Aorus_Xtreme_Wave2, 0, 0, 9, -1, true);
                        }
                        else if (this.DeviceName.ToLower() == "x570 aorus xtreme")
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Norrano_X570_Aorus_Xtreme_Wave2, 0, 0, 9, -1, true);
                        }
                        else if (this.DeviceName.ToLower() == "z390 aorus xtreme waterforce")
                        {
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.Norrano_z390_aorus_xtreme_waterforce_Wave2, 0, 0, 9, -1, true);
                        }
                        else if (this.MB_Id == MBIdentify.R_MSI_GEN1 && LedIdv4 == 0x017001DF)
                        {
                            coll97.ClearParameter();
                            stat =
                                coll97.SetLedEffect(RgbCommon.LMode_8297.SteadyOrDynamic_wave2, 0, 0, 9, -1, true); // Gen1 steady/dynamic wave2
                        }
                        else
                        {
                            stat = coll97.SetLedEffect(LMode_8297.Wave2_Default, 0, 0, 9, -1, true);
                        }
                    }
                    // This is set even when SetLedEffect fails, since stat is not checked before
                    // these lines.
                    this.bInAdvanced = true; // Do not force call ApplySetting in BaseProxy.cs.

                    apply = false; //do not flush command.

                    break;
                // Unlike options 501 and 502, this one reads no JSON and does not stop the ARGB20
                // tasks. It starts SWave mode 1 with the default values 5 and 8 after the same
                // turn-off sequence.
                case 503: //Swave1
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.disable_DLED_direct_control(IT8297_5702.SEL_DSTRIP.ALL);
                    coll97.ClearParameter();
                    System.Threading.SpinWait.SpinUntil(() => { return false; }, 25);
                    coll97.TurnOffLed();
                    System.Threading.SpinWait.SpinUntil(() => { return false; }, 25);
                    coll97.Start_SWaveMode1(0, tempVal, tempVal2, -1);

                    this.bInAdvanced = true; // Do not force call ApplySetting in BaseProxy.cs.
                    apply = false; //do not flush command.
                    break;
                // Needs mcu8295. sInfo is read as "a,b", and without a comma the defaults 5 and 8
                // are used. IndexOf throws on a null sInfo, and Int32.Parse throws if either part
                // is not an integer. apply stays true, so the flush step runs afterwards.
                case 504: //ALLwave1
                    if (mcu8295 == null) break;

                    pos = this.sInfo.IndexOf(',');
                    if(pos!=-1)
                    {
                        // The text before the comma is parsed, so "3,12" gives
                        // tempVal 3 and tempVal2 12.
                        tempVal = Int32.Parse(this.sInfo.Substring(0, pos));
                        tempVal2 = Int32.Parse(this.sInfo.Substring(pos + 1));
                    }
                    // bAllWave chooses between the AllWave and Wave modes. Both receive -1 as
                    // their second argument and the same two parsed values.
                    if (this.bAllWave)
                    {
                        stat = mcu8295.SetLedEffect(
                         IT8295.LMode_8295.AllWave, -1, tempVal, tempVal2, false);
                    }
                    else
                    {
                        stat = mcu8295.SetLedEffect(
                            IT8295.LMode_8295.Wave, -1, tempVal, tempVal2, false);
                    }

                    break;
                #endregion

                // An unknown option fails here, before any flush.
                default:
                    return E_FAIL;
            }

            // Only one back end is flushed, checked in the order USB, then mix, then IT8295. The
            // USB branch overwrites stat with the status from coll97.Apply, while the mix branch
            // leaves stat unchanged.
            if (bCtrlFromUsb && apply)
            {
                stat=coll97.Apply();
                coll97.ApplyArgb20Eff();
            }
            else if (LedCtrlBy == LED_CTRL_BY.MixType1 && apply)
            {
                mixCtrlObj.Apply();
                mixCtrlObj.ApplyArgb20Eff();
            }
            else if (bUseIT8295)
            {
                mcu8295.ApplySetting();
            }

            return SUCCEEDED(stat);
        }
        /// <summary>
        /// When wave1 is supported, this runs the whole option 501 sequence, including any JSON
        /// still in sInfo. Otherwise it sends defRgbEff through coll97 and flushes it directly,
        /// whichever back end is active.
        /// </summary>
        public void Free()
        {
            if (this.bWave1Support)
            {
                this.Apply(501);
            }
            else
            {
                this.coll97.AdvnacedSetMode4(this.defRgbEff, iSpecial);
                this.coll97.Apply();
            }
        }

        /// <summary>
        /// Copies the stored pin configuration value, with no device access.
        /// </summary>
        public void GetPinConfiguration(out int pinCfg)
        {
            pinCfg = iPinCfg;
        }


        #endregion

        #region Implementation RGBFI.ICorrection
        /// <summary>
        /// Maps a strip to a calibration divisor or zone for the active back end, and returns
        /// E_FAIL before any device call when the strip is not in that back end's table. For
        /// example, with USB control, cor_type 3 and Strip3, newVal becomes 6. res stays 0 except
        /// on the IT8295 path with mcu8295 present, so the other paths report no device status.
        /// </summary>
        public int PrepareCorrection(StripLight strip)
        {
            int res = 0, newVal = -1;
            UInt32 stat = 0;
            // IT8295 is checked before USB here. The CorrectionStep methods check USB first, so
            // the two can pick different back ends when both flags are set.
            if (bUseIT8295)
            {
                switch (strip)
                {
                    case StripLight.Strip0:
                    case StripLight.Strip1:
                        newVal = 4;
                        break;
                    case StripLight.Strip2:
                        newVal = 7;
                        break;
                    case StripLight.Strip3:
                        newVal = 8;
                        break;
                    default:
                        return E_FAIL;
                }
                // If mcu8295 is null, the divisor is chosen but nothing is sent and res stays 0.
                if (mcu8295 != null)
                {
                    // All LEDs are blanked first, then the divisor is chosen and the pin definition is
                    // reset to 0. res reflects only the pin-define call.
                    SetAllLedColor(0x000000);
                    mcu8295.SetCalibrationDivis(newVal);
                    stat = mcu8295.Set_RGBStripLight_PinDefine(0);
                    res = SUCCEEDED(stat);
                }
            }
            else if (bCtrlFromUsb) //MB_Apply_4.
            {
                #region Strip ctrl by cor_type.
                // Only cor_type 2 to 5 are handled, and any other value returns E_FAIL. Strips 4
                // to 7 are accepted only under cor_type 5.
                switch (cor_type)
                {
                    case 2:
                        switch (strip)
                        {
                            case StripLight.Strip0:
                            case StripLight.Strip1:
                                newVal = 4;
                                break;
                            case StripLight.Strip2:
                            case StripLight.Strip3:
                                newVal = 5;
                                break;
                            default:
                                return E_FAIL;
                        }
                        break;
                    case 3:
                        switch (strip)
                        {
                            case StripLight.Strip0:
                            case StripLight.Strip1:
                                newVal = 4;
                                break;
                            case StripLight.Strip2:
                                newVal = 5;
                                break;
                            case StripLight.Strip3:
                                newVal = 6;
                                break;
                            default:
                                return E_FAIL;
                        }
                        break;
                    case 4:
                        switch (strip)
                        {
                            case StripLight.Strip0:
                                newVal = 1;
                                break;
                            case StripLight.Strip1:
                                newVal = 4;
                                break;
                            case StripLight.Strip2:
                                newVal = 5;
                                break;
                            case StripLight.Strip3:
                                newVal = 6;
                                break;
                            default:
                                return E_FAIL;
                        }
                        break;
                    case 5:
                        switch (strip)
                        {
                            case StripLight.Strip0:
                                //Set ARGB1(+5V pin) in Board_1 as white
                                newVal = 1;   //Right bottom short led
                                break;
                            case StripLight.Strip1:
                                //Set ARGB2(+5V pin) in Board_1 as White
                                newVal = 4;
                                break;
                            case StripLight.Strip4:
                                // Set LED3(+5V pin) in Board_1 as White 
                                newVal = 3;
                                break;

                            // Under cor_type 5 this result also depends on LedCtrlBy. MixType1 or
                            // IT82950 gives 2, and any other value gives 5.
                            case StripLight.Strip2:
                                if (LedCtrlBy == LED_CTRL_BY.MixType1 || LedCtrlBy == LED_CTRL_BY.IT82950)
                                {
                                    newVal = 2; //  Middle  short led
                                }
                                else
                                {
                                    newVal = 5; // Lower. Calib B27 mobo
                                }

                                break;
                            case StripLight.Strip3:

                                // MixType1 or IT82950 gives 3, and any other value gives 6.
                                if (LedCtrlBy == LED_CTRL_BY.MixType1  || LedCtrlBy == LED_CTRL_BY.IT82950)
                                {
                                    newVal = 3; // Upper.   Calib B23 mobo
                                }
                                else
                                {
                                    newVal = 6;
                                }

                                break;
                            case StripLight.Strip5:
                                newVal = 7;
                                break;
                            case StripLight.Strip6:
                                newVal = 8;
                                break;
                            case StripLight.Strip7:
                                newVal = 9;
                                break;
                            default:
                                return E_FAIL;
                        }
                        break;
                    default:
                        return E_FAIL;
                }
                #endregion
                
                // First the old parameters are cleared, then the divisor is set and the pin
                // definition is reset to 0. No status is captured, so the method returns 0 on this
                // path.
                this.coll97.ClearParameter();
                this.coll97.SetCalibrationDivis(newVal);
                this.coll97.SetStripPinDefine(0);

            }
            else if (LedCtrlBy == LED_CTRL_BY.MixType1)
            {
                #region Strip ctrl by cor_type.
                // On the mix-only path, only Strip2 and Strip3 can be calibrated, with divisors 5
                // and 6.
                switch (strip)
                {
                    case StripLight.Strip2: // Set LED3(IT8258)  as White showing.
                        newVal = 5;
                        break;
                    case StripLight.Strip3: // Set LED4(IT8258)  as White showing.
                        newVal = 6;
                        break;
                    default:
                        return E_FAIL;
                }
                #endregion
                this.mixCtrlObj.ClearParameter();
                this.mixCtrlObj.SetCalibrationDivis(newVal);
                this.mixCtrlObj.SetStripPinDefine(0);
            }
            else if (LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB) //for IO ports control calibration.
            {
                // The IO-port path has no divisor. It records the zone, 0 or 1, in
                // it86xx_calib_zone and switches that zone off before the colour steps.
                switch (strip)
                {
                    case StripLight.Strip2:
                        it86xx_calib_zone = 0;  //Set All LED as white.
                        assLedIoControl.Adjust_IT86xx_RGB_ARGB(0, 0);//zone 0, val off
                        break;
                    case StripLight.Strip3:
                        it86xx_calib_zone = 1;
                        assLedIoControl.Adjust_IT86xx_RGB_ARGB(1, 0);//zone 1, val off

                        break;
                    default:
                        return E_FAIL;
                }
            }
            return res;
        }
        /// <summary>
        /// Each step sends one colour to the back end chosen in USB, mix, IT86xx, IT8295 order. If
        /// no back end matches, the step does nothing.
        /// </summary>
        public void CorrectionStep1()
        {
            if (!bCorr) return;
            if (bCtrlFromUsb)
            {
                coll97.CalibrateShowColor(Color.Red);
            }
            else if (LedCtrlBy == LED_CTRL_BY.MixType1)
            {
                mixCtrlObj.CalibrateShowColor(Color.Red);
            }
            else if (LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB)
            {
                // Only step 1 clears the first three calibration values for the IT86xx path, so
                // starting a sequence here resets them, and steps 2 and 3 keep what is already
                // there.
                Array.Clear(it86xx_calib_val, 0, 3);
                it86xx_CalibrateShowColor(Color.Red);  // C# Form color type.
            }
            else if (bUseIT8295)
            {
                mcu8295.CalibrateShowColor(Color.Red);
            }
        }
        /// <summary>
        /// Shows green using the same back-end order and bCorr guard as step 1, but without
        /// resetting it86xx_calib_val.
        /// </summary>
        public void CorrectionStep2()
        {
            if (!bCorr) return;
            if (bCtrlFromUsb)
            {
                coll97.CalibrateShowColor(Color.Green);
            }
            else if (LedCtrlBy == LED_CTRL_BY.MixType1)
            {
                mixCtrlObj.CalibrateShowColor(Color.Green);
            }
            else if (LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB)
            {
                it86xx_CalibrateShowColor(Color.Green); // C# Form color type.
            }
            else if (bUseIT8295)
            {
                mcu8295.CalibrateShowColor(Color.Green);
            }
        }
        /// <summary>
        /// Shows blue, which is the last colour in the red, green and blue sequence, with the same
        /// guard and back-end order.
        /// </summary>
        public void CorrectionStep3()
        {
            if (!bCorr) return;
            if (bCtrlFromUsb)
            {
                coll97.CalibrateShowColor(Color.Blue);
            }
            else if (LedCtrlBy == LED_CTRL_BY.MixType1)
            {
                mixCtrlObj.CalibrateShowColor(Color.Blue);
            }
            else if (LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB)
            {
                it86xx_CalibrateShowColor(Color.Blue);  // C# Form color type.
            }
            else if (bUseIT8295)
            {
                mcu8295.CalibrateShowColor(Color.Blue);
            }
        }
        #endregion
    }
}
