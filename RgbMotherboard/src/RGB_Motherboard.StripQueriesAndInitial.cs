/*
 * Handles colour correction, addressable-strip control, board properties, saving and the start-up
 * routine that picks the LED controller for the board. Initial reads the board id, model name and
 * LED ids through InvkSMBCtrl. It then takes one controller path (coll97, mixCtrlObj, mcu8295 or
 * the reflection-loaded assLedIoControl) and sets DevId. The public methods later test the same
 * flags (bCtrlFromUsb, LedCtrlBy, bUseIT8295) to reach the object that path created. On
 * IT86xx_ARGB boards calibration keeps state: WhatColorSee records three answers and
 * CorrectionDone turns them into one setting. Gen2 strip scans may finish on a background task,
 * which reports completion through iGen2ScanDone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using RgbCommon;
using Microsoft.Win32;
using System.Runtime.InteropServices; //Preperty of Dll
using System.Runtime.Serialization.Json;

namespace RgbMotherboard
{
    public partial class RGB_Motherboard : RGBFI.IRGBDev, RGBFI.ICorrection, RGBFI.IDStripLight
    {
        #region IColorCorrect Members

        /// <summary>
        /// Support ARGB
        /// </summary>
        /// <returns></returns>
        public int CorrectionDone()
        {
            // Starts at 1, so any handled controller branch reports success. Only the final else
            // clears it, and a disabled correction mode returns 0 before any branch runs.
            int done = 1;

            if (!bCorr) return 0;
            // Relies on enum ordering: every LedCtrlBy value at or above IT8297 takes this branch
            // first. The MixType1 and IT86xx_ARGB checks below are reached only for values that
            // sort below it.
            if (LedCtrlBy >= LED_CTRL_BY.IT8297)
            {
                coll97.SetStripPinDefine(1);
                coll97.ClearParameter();
                // SpinUntil with a condition that never becomes true just waits out its 20 ms
                // timeout. This gives a fixed pause after the clear and again after the
                // calibrate-done command.
                SpinWait.SpinUntil(() => false, 20);
                coll97.Calibrate_Done();                       
                SpinWait.SpinUntil(() => false, 20);
            }
            else if (LedCtrlBy == LED_CTRL_BY.MixType1)
            {
                mixCtrlObj.SetStripPinDefine(1);
                mixCtrlObj.ClearParameter();
                SpinWait.SpinUntil(() => false, 20);
                mixCtrlObj.Calibrate_Done();
                SpinWait.SpinUntil(() => false, 20);
            }
            else if (LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB)
            {
                // Packs the three recorded answers as decimal digits. WhatColorSee stores step 3
                // in slot 0, step 1 in slot 1 and step 2 in slot 2, so answers 3, 1, 2 give 312
                // and select setting 0. Only the six orderings of 1, 2 and 3 match a case;
                // anything else, such as 112, leaves ea at 255.
                int tmp = it86xx_calib_val[0] * 100 + it86xx_calib_val[1] * 10 + it86xx_calib_val[2];
                int ea = 255;
                switch (tmp)
                {
                    case 312:
                        ea = 0;
                        break;
                    case 132:
                        ea = 1;
                        break;
                    case 321:
                        ea = 2;
                        break;
                    case 231:
                        ea = 3;
                        break;
                    case 213: ea = 4; break;
                    case 123:
                        ea = 5;
                        break;
                }
                // When no ordering matches, nothing is sent or saved, yet the method still returns
                // 1 because done is untouched.
                if (ea != 255)
                {
                    // Sends the chosen setting to the zone selected for calibration. It is then
                    // stored in the user XML under argb1 for zone 0 and under argb2 for any other
                    // zone.
                    assLedIoControl.Adjust_IT86xx_RGB_ARGB(it86xx_calib_zone, (byte)ea);
                    
                    if (it86xx_calib_zone == 0)
                        SetXmlAttrVal("html/it86xx_calib", "argb1", ea.ToString());
                    else
                        SetXmlAttrVal("html/it86xx_calib", "argb2", ea.ToString());
                }
            }
            else if (bUseIT8295)
            {
                // On the IT8295 path only the pin definition is set; no clear or calibrate-done
                // step follows.
                mcu8295.Set_RGBStripLight_PinDefine(1);
            }
            else
                done = 0;
            return done;
        }

        public int WhatColorSee(int step, int color_see)
        {
            int ret = 0;
            // Disabled correction and any step or colour outside 1 to 3 return E_FAIL before any
            // controller is touched.
            if (!bCorr) return E_FAIL;
            if (step < 1 || step > 3 || color_see < 1 || color_see > 3) return E_FAIL;
            // Boards under USB control forward the answer to coll97, the mixed type to mixCtrlObj
            // and IT8295 to mcu8295. IT86xx_ARGB keeps the answer locally for CorrectionDone, and
            // any other controller gets E_FAIL.
            if (bCtrlFromUsb)
                coll97.GetCalibrationValue(step, color_see);
            else if (LedCtrlBy == LED_CTRL_BY.MixType1)
                mixCtrlObj.GetCalibrationValue(step, color_see);
            else if (LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB)
            {
                // Steps 1, 2 and 3 fill digit slots 1, 2 and 0. Repeating a step overwrites its
                // earlier answer, and CorrectionDone uses whatever the slots hold at the time it
                // is called.
                switch (step)
                {
                    case 1: it86xx_calib_val[1] = (byte)color_see; break;
                    case 2: it86xx_calib_val[2] = (byte)color_see; break;
                    case 3: it86xx_calib_val[0] = (byte)color_see; break;
                }
            }
            else if (LedCtrlBy == LED_CTRL_BY.IT8295)
                mcu8295.GetCalibrationValue(step, color_see);
            else
                ret = E_FAIL;
            return ret;
        }

        public int WhiteLightSwitch(bool bOn)
        {
            // Starts as ERROR_INVALID_OPERATION, so without an IT8295 controller SUCCEEDED turns
            // it into E_FAIL. A zero status from SwitchWhiteLight becomes 0.
            uint ret = ERROR_INVALID_OPERATION;
            if (bUseIT8295)
                ret = mcu8295.SwitchWhiteLight(4, bOn);
            return SUCCEEDED(ret);
        }

        #endregion

        #region IDStripLight Members
        /// <summary>
        /// select_strip is a bit mask: bit 0 is strip 0 and bit 1 is strip 1. A strip that is set
        /// up sets the return to 0, so a mask of 2 alone returns E_FAIL only on chips other than BX.
        /// </summary>
        public int InitStrip(int select_strip, int led_count)
        {
            // All work goes to the first MCU, lstM97[0]. With no MCU, nothing is changed and
            // E_FAIL is returned. Otherwise bInAdvanced is set before the strips are turned off,
            // so it stays set even when no strip ends up initialised.
            int ret = E_FAIL;
            if (coll97.McuCount < 1) return E_FAIL;
            //Enter advanced mode.
            bInAdvanced = true;
            // The requested strips are turned off before direct control is set up on them.
            coll97.lstM97[0].TurnOff_DStrip(select_strip);

            if ((select_strip & 1) != 0)
            {
                // Both branches pass the whole mask, not just their own bit, so mask 3 on a BX
                // chip calls init_dstrip_direct_control twice with 3.
                coll97.lstM97[0].init_dstrip_direct_control(select_strip, led_count);
                ret = 0;
            }
            if ((select_strip & 2) != 0)
            {
                //strip 1 only support on IT5702BX. IT5702AX not support. Skip to call this function.
                if (coll97.lstM97[0].chip_ver == IT8297_5702.MCU_8297.ChipVer.BX)
                {
                    coll97.lstM97[0].init_dstrip_direct_control(select_strip, led_count);
                    ret = 0;
                }
            }

            return ret;            
        }

        public int GetRGBSequence(ref int[] rgbSeq)
        {
            int ret = 0;
            // The caller must pass a six-element array; any other length returns E_FAIL before
            // anything is written. With no MCU the array is left untouched and E_FAIL is returned.
            if (coll97.McuCount > 0)
            {
                if (rgbSeq.Length != 6)
                    return E_FAIL;
                // Slots 0 to 2 take strip 0's R, G and B calibration from the first MCU; slots 3
                // to 5 take strip 1's.
                rgbSeq[0] = coll97.lstM97[0].Cal_For_DStrip0.R;
                rgbSeq[1] = coll97.lstM97[0].Cal_For_DStrip0.G;
                rgbSeq[2] = coll97.lstM97[0].Cal_For_DStrip0.B;
                
                if (coll97.lstM97[0].chip_ver == IT8297_5702.MCU_8297.ChipVer.BX)
                {
                    rgbSeq[3] = coll97.lstM97[0].Cal_For_DStrip1.R;
                    rgbSeq[4] = coll97.lstM97[0].Cal_For_DStrip1.G;
                    rgbSeq[5] = coll97.lstM97[0].Cal_For_DStrip1.B;
                }
                else
                {
                    // -1 marks the strip 1 slots as unavailable on chips other than BX.
                    rgbSeq[3] = rgbSeq[4] = rgbSeq[5] = -1;
                }
            }
            else
            {
                ret = E_FAIL;
            }
            return ret;
        }

        public int DirectControlStart(int select_strip)
        {
            // Always returns 0 once an MCU exists; the start request goes to the first MCU only.
            int ret = 0;
            if (coll97.McuCount < 1) return E_FAIL;
            coll97.lstM97[0].dstrip_direct_control_start(select_strip);
            return ret;
        }

        public void UpdatePattern(int select_strip,byte[] buf)
        {
            // With no MCU the buffer is dropped without error; otherwise it goes to the first MCU
            // for the selected strip.
            if (coll97.McuCount < 1) return;
            coll97.lstM97[0].update_ddc_buffer(select_strip, buf);
        }
        #endregion

        #region Legecy RGB ARGB Support ---------------------------------------------------
        /// <summary>
        /// for legecy interface only., 
        /// * 20200322: For legacy compatiblity. For Gen2 strip support only.
        /// </summary>
        /// <returns> 1: Support Gen2 strip. 0: Not support.
        /// </returns>
        public int Gen2StripSupported()
        {
            return SupportGen2ARGB();
        }
        /// <summary>
        /// [20200220]: Check Gen2ARGB support.
        /// </summary>
        /// <returns> 1: Support Gen2 strip. 0: Not support.
        /// </returns>
        public int SupportGen2ARGB()
        {
            // Stays 0 except on two paths: USB control with at least one MCU, and the MixType1
            // controller. Each of those returns its own detection result.
            int supp = 0;
            if (bCtrlFromUsb)
            {
                if (coll97.McuCount > 0)
                    supp = coll97.lstM97[0].Gen2StripDetectSupport();
            }
            else if (LedCtrlBy == LED_CTRL_BY.MixType1)
            {
                supp = mixCtrlObj.SuppGen2StripDetect();
            }

            return supp;
        }
        /// <summary>
        /// Gen2 ARGB scan state.
        /// </summary>
        /// <returns>1 - Completed, else on processing.</returns>
        public int Gen2ARGBScanComplete()
        {
            // Returns iGen2ScanDone. Initial sets it to 1 either at once or when its background
            // Gen2 scan task finishes.
            return GetGen2ScanState();
        }
        #endregion

        #region Properties ------------------------------------------------
        
        /// <summary>
        /// Get motherboard Id
        /// </summary>
        /// <returns> Motherboard Id.</returns>
        public int GetMbId()
        {
            return (int)MB_Id;
        }
        /// <summary>
        /// Get MCU type enum
        /// </summary>
        /// <returns> MCU type.</returns>
        public int GetMcuType()
        {
            // Returns the numeric LED_CTRL_BY value, so callers depend on the enum's numbering.
            return (int)LedCtrlBy;
        }
        /// <summary>
        /// Get the lower 32bit of LED Id
        /// </summary>
        /// <returns> 0xFFFFFFFF means fail, otherwise succeed.</returns>
        public uint GetLedId() { return (uint)LedId64; }
        /// <summary>
        /// Get the 64bit LED Id
        /// </summary>
        /// <returns> 0xFFFFFFFFFFFFFFFF means fail, otherwise succeed.</returns>
        public ulong GetLedId64(){ return LedId64; }
        #endregion

        #region RGBFusion functions ------------------------------------------
        public void CheckMcuOnLine(UInt16 mcu_DevId, Connected_Devices[] lstDevs, HID_ReportByteLengt[] repLen)
        {
            // find records whether any motherboard device was seen, so DevId changes only when at
            // least one MCU was added.
            bool find = false;
            //
            foreach(Connected_Devices cdev in lstDevs)
            {
                LogFile.wrLog(string.Format("[msg_521]: cdev.device = {0}", cdev.device));
                if (cdev.device == McuOnDevice.MotherBoard)
                {
                    // Device id 0x8297 uses the constructor without LedCtrlBy; every other id also
                    // passes the current LedCtrlBy.
                    if (mcu_DevId == 0x8297)
                    {
                        // repLen is indexed by devNum, so it must hold an entry for every device
                        // number in lstDevs.
                        IT8297_5702.MCU_8297 mcu = new IT8297_5702.MCU_8297(cdev.devNum, repLen[cdev.devNum].FeatureLength, LedIdv4, MB_Id, CurrentPath1, modelName);
                        coll97.Add(mcu);
                        find = true;
                    }
                    else
                    {
                        IT8297_5702.MCU_8297 mcu = new IT8297_5702.MCU_8297(cdev.devNum, repLen[cdev.devNum].FeatureLength, LedIdv4, MB_Id, CurrentPath1,modelName,LedCtrlBy);
                        coll97.Add(mcu);
                        find = true;
                    }
                }
            }
            if (find) DevId = (uint)DeviceIndex.MB_8297; //IT8297_0+0:IT8297_5702
        }

        public string GetLedSetting()
        {
            string sjson = "";
            //
            try
            {
                // Serialises lstParam as a JSON list of LEDParam. Any failure is logged, and an
                // empty string is returned instead of an exception.
                sjson = Json_Fun.Get_Json_String(lstParam,typeof(List<LEDParam>));
            }
            catch(Exception ex)
            {
                sjson = "";
                LogFile.wrLog("[ex9244]: GetLedSetting(), " + ex.Message);
            }
            return sjson;
        }

        /// <summary>
        /// Get LED layout information.
        /// </summary>
        /// <returns>String -  Led layout.</returns>
        public string GetLedLayoutInfo()
        {
            string sjson = "";
            try
            {
                // Same pattern for the layout list; an empty result means serialisation failed.
                sjson = Json_Fun.Get_Json_String(lstLayout, typeof(List<LED_LAYOUT>));
            }
            catch (Exception ex)
            {
                sjson = "";
                LogFile.wrLog("[ex9244]: GetLedSetting(), " + ex.Message);
            }
            return sjson;

        }

        /// <summary>
        /// Save the Flash from register setting.
        /// </summary>
        public void SaveSetting(int save_opt)
        {
            // save_opt is a bit mask: bit 1 writes the controller's current setting to its flash,
            // and bit 0 saves user data to XML. For example, 3 does both and 2 does only the flash
            // write. Bit 1 on a board that is neither USB-controlled nor IT8295 does nothing.
            if(((save_opt & 2) != 0))
            {
                if (bCtrlFromUsb)
                {
                    coll97.SaveSetting();
                }
                else
                {
                    if (bUseIT8295)
                        mcu8295.SaveCurrentSetting();
                }
            }

            if ((save_opt & 1) != 0)
                SaveUsdata2Xml();
        }

        public void save_led_parameters(int _enable_)
        {
            // Checks the list count directly; with no MCU nothing is saved.
            if (coll97.lstM97.Count < 1) return;
            coll97.SaveLedParameters(_enable_);
        }
        #endregion
        //

        #region Power state GUI ---------------------------
        public int GetPwrStateSettingVal()
        {
            // Filled by Initial from InvkSMBCtrl; it keeps its previous value when the library
            // reports -1.
            return iPwrStaCurVal;
        }
        public string GetLedSuspOptItem()
        {
            // Read once in Initial; it keeps its previous value when the library reports no setup
            // data.
            return sLedPwrStaSetupData;
        }
        #endregion

        #region Json Setting 20191107 ---------------------
        public string GetDStripCfg()
        {
            // This getter has no try/catch, so a serialisation exception reaches the caller.
            return Json_Fun.Get_Json_String(gen2_strip_cfg, typeof(Gen2StripCfg));            
        }
        public string GetDStripPhInfo(int _strip)
        {
            string sJson = "";
            // Only headers 0 and 1 are mapped; any other value returns an empty string.
            switch (_strip)
            {
                case 0: sJson = jsFiles.header0_info; break;
                case 1: sJson = jsFiles.header1_info; break;
            }
            return sJson;
        }
        public int GetGen2ScanState()
        {
            return iGen2ScanDone;
        }

        public uint EasySetRGB(string jStr)
        {
            // Passes iSpecial to the MCU collection along with the caller's JSON.
            return coll97.EasySetMode(jStr,iSpecial);
        }
        #endregion

        private bool Initial()
        {
            // ret turns false when the IT86xx library cannot be loaded, but the method still
            // finishes. A failure to connect an MCU returns false at once.
            bool ret = true;
            int sLen = 0;
            // 32-byte buffer for the model name; the 512-character builder matches the size passed
            // to GetLedPwrStateSetupData.
            byte[] strBuf = new byte[32];
            StringBuilder sCfgBuf = new StringBuilder(512);
            //
            LogFile.wrLog("[msg_1001]: Initial_1() is called");
            // The library's initialisation status is only logged on failure; start-up continues
            // either way.
            uSMBCtrlInitSucc = (uResult)(int)InvkSMBCtrl.uInitialed;
            if ((int)uSMBCtrlInitSucc == (int)ERROR_INVALID_OPERATION)
                LogFile.wrLog("[err_001]: SMBCtrl.dll initial fail.");
            //
            #region LED Power state -----------------------------------------            
            if (InvkSMBCtrl.ChkEzSetupSupport() == 0)
            {
                // A length of -1 or 0 means no setup data, so the setup string and current value
                // keep their earlier values.
                sLen = InvkSMBCtrl.GetLedPwrSteSetupDataLength();                
                if (sLen != -1 && sLen != 0)
                {
                    InvkSMBCtrl.GetLedPwrStateSetupData(sCfgBuf, 512);
                    sLedPwrStaSetupData = sCfgBuf.ToString();
                    //
                    int val = InvkSMBCtrl.GetLedPwrStateCurrentValue();
                    if (val != -1)
                    {
                        iPwrStaCurVal = val;                        
                    }
                }

                //[2020-06-22]: iPwrStaCurVal may incorrect if system already changed his setting.
                if(!SetXmlAttrVal("html/mb_led_susp_sta", "bval", iPwrStaCurVal.ToString()))
                {                    
                    //受損回復文件，以免再抓bug
                    restoreUsdata2Xml();
                    // One retry is made after restoring the file; a second failure is ignored.
                    SetXmlAttrVal("html/mb_led_susp_sta", "bval", iPwrStaCurVal.ToString());
                }
                // cval receives the same value as bval.
                SetXmlAttrVal("html/mb_led_susp_sta", "cval", iPwrStaCurVal.ToString());
            }            
            #endregion
            MB_Platform = InvkSMBCtrl.sPlatform;
            //
            MB_Id = (MBIdentify)InvkSMBCtrl.GetMBId();
            InvkSMBCtrl.GetModelName(strBuf);
            // Decodes with the system default code page, trims padding NULs and lowercases. A
            // blank result names the device Unknown.
            modelName = Encoding.Default.GetString(strBuf).TrimEnd('\0').ToLower();
            if (string.IsNullOrEmpty(modelName) || string.IsNullOrWhiteSpace(modelName))
                DeviceName = "Unknown";
            else
                DeviceName = modelName;
            //
            if ((int)MB_Id >= (int)MBIdentify.ID64)
            {
                // Boards at or above ID64 use only the 64-bit LED id and get a parser for it.
                // LedIdv3 and LedIdv4 are not assigned in this branch, so later checks on LedIdv4
                // see the value it already had.
                bIsLedId64 = true;
                LedId64 = InvkSMBCtrl.GetLEDId64();
                ledId64Parser = new LedId64Parser(LedId64);
            }
            else
            {
                LedIdv3 = InvkSMBCtrl.GetSIVId();
                LedId64 = InvkSMBCtrl.GetLEDId64();
                LedIdv4 = InvkSMBCtrl.GetLEDId();
                LogFile.wrLog(string.Format("[msg_9136]: LED ID v3 is 0x{0:X8}, v4 is 0x{1:X8}", LedIdv3, LedIdv4) + ", MB_Id = " + MB_Id.ToString());
            }
            
            // Three outcomes. A valid board with LED functions takes a controller path. A valid
            // board without them, or an invalid board with a nonzero LedIdv4, falls back to
            // ConnectMCU_2 with DevId MB_5666. Otherwise nothing is connected and true is
            // returned.
            if (MB_Id != MBIdentify.INVALID) 
            {
                if (LedFuncSupported() != 0) //LED ctrl by IT8297                
                {
                    // A failed layout read is only logged; lstLayout may then be empty, and the
                    // later Count checks allow for that.
                    if(!GetLayoutInfo())
                    {
                        LogFile.wrLog("[err_002]: GetLayoutInfo() return false");
                    }

                    // The user XML, the Gen2 flag check and the config XML come before the
                    // controller branch. bCtrlFromUsb and gen2_init_scan_flag, which that branch
                    // tests, are not set elsewhere in this method.
                    ParseUsdata2Xml();
                    //Check Gen2 init scan flag.
                    ChkGen2InitScan();
                    //
                    ParseCfgXml();
                    //Check LED control from USB control.
                    if (bCtrlFromUsb)
                    {
                        if (!bWave1Support)
                        {
                            // InitDefaultRgbEff runs on a background task that is not awaited, so
                            // it overlaps the MCU connection below.
                            Task.Factory.StartNew(InitDefaultRgbEff);
                        }
                        //
                        LEDTiming.LoadSpeedValFromXml("IT8297", false);
                        //
                        if (LedCtrlBy == LED_CTRL_BY.IT5711)
                        {
                            LogFile.wrLog("[msg_001]: Identify LED control by IT5711 from LED Id.");
                        }
                        else if (LedCtrlBy == LED_CTRL_BY.IT5701 || LedCtrlBy == LED_CTRL_BY.IT5702)
                        {
                            LogFile.wrLog("[msg_002]: Identify LED control by IT570x from LED Id.");
                        }
                        else if (LedCtrlBy == LED_CTRL_BY.IT82950)
                        {
                            LogFile.wrLog("[msg_003]: Identify LED control by IT82950 from LED Id.");
                        }
                        else
                        {
                            LogFile.wrLog("[msg_014]: Identify LED control by IT8297 from LED Id.");
                        }
                        //
                        coll97.mCurrentPath = CurrentPath1;
                        coll97.CopyLayoutInfo(lstLayout);
                        //
                        ConnectMCU();
                        // With no MCU, this path returns false before anything reads lstM97[0].
                        if (coll97.McuCount < 1)
                        {
                            LogFile.wrLog("[*** fatal_err_004 ***]: Can't Connect to MCU on motherboard.");
                            return false;
                        }
                        
                        // Gen2 support is decided from the first MCU only.
                        bSuppGen2Strip = (coll97.lstM97[0].Gen2StripDetectSupport() == 1) ? true : false;
                        if (lstLayout.Count > 0)
                        {
                            // The layout is copied again after connecting, but only when it has
                            // entries.
                            coll97.CopyLayoutInfo(lstLayout);
                        }

                        #region Merge X-Dock ------
                        if (coll97.McuCount > 1)
                        {
                            // With more than one MCU the collection is reorganised before the
                            // firmware version is read from lstM97[0].
                            coll97.Reorganize();
                        }

                        if(bSuppGen2Strip && gen2_init_scan_flag > 0)
                        {
                            // Scan, config update and save run in order on a background task.
                            // iGen2ScanDone becomes 1 only after all three finish, so an exception
                            // there leaves it unset and Gen2ARGBScanComplete keeps reporting not
                            // done.
                            Task.Factory.StartNew(() =>
                            {
                                ChkGen2ARGBCfg(gen2_init_scan_flag);
                                coll97.UpdateGen2StripCfg(ref gen2_strip_cfg);
                                coll97.SaveLedParameters(0);
                                iGen2ScanDone = 1;
                            });
                        }

                        else
                        {
                            // With no scan requested or no Gen2 support, the scan is marked done
                            // at once and the parameters are saved synchronously.
                            iGen2ScanDone = 1;
                            coll97.SaveLedParameters(0); //Try ot save led parameters when driver loaded.
                        }
                    
                        // A zero firmware version is not stored in the registry.
                        if (coll97.lstM97[0].uFwVer != 0)
                        {
                            McuFwVer = coll97.lstM97[0].uFwVer;
                            SetRegVal("MCUFwVer", (int)McuFwVer);
                        }
                        DevId = (uint)DeviceIndex.MB_8297; //IT8297_0+0:IT8297_5702
                        #endregion
                    }
                    else if (LedCtrlBy == LED_CTRL_BY.MixType1)
                    {
                        LEDTiming.LoadSpeedValFromXml("IT8297",false);
                        mixCtrlObj = new MixControl(LedIdv3, LedIdv4, MB_Id, CurrentPath1, modelName, LedCtrlBy);
                        if (lstLayout.Count > 0)
                        {
                            mixCtrlObj.CopyLayoutInfo(lstLayout);
                        }
                        
                        // This path never calls SaveLedParameters, unlike the USB path.
                        bSuppGen2Strip = (mixCtrlObj.SuppGen2StripDetect() == 1) ? true : false;
                        // Without a scan request, iGen2ScanDone is set right away.
                        if (bSuppGen2Strip && gen2_init_scan_flag > 0)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                mixCtrlObj.ScanGen2Strip(gen2_init_scan_flag, true);
                                mixCtrlObj.UpdateGen2StripCfg(ref gen2_strip_cfg);
                                iGen2ScanDone = 1;
                            });
                        }
                        else
                        {
                            iGen2ScanDone = 1;
                        }

                        DevId = (uint)DeviceIndex.MB_MIX_IT8297IT5666;
                    }
                    else if(LedCtrlBy == LED_CTRL_BY.IT8295)
                    {
                        // The controller's divisions: as many as the layout's zones map to.
                        it8295_max_divs = lstLayout.Count > 0 ? lstLayout.Max(l => l.mapTo) + 1 : ledZone;
                        // For mapTo values 0, 2 and 1 the count is 2 + 1 = 3; with an empty layout
                        // ledZone is used instead.
                        mcu8295 = new IT8295.MCU_8295(LedIdv4, it8295_max_divs, MB_Id, CurrentPath1);
                        mcu8295.CopyLayoutInfo(lstLayout);
                        //
                        LEDTiming.LoadSpeedValFromXml("IT8295",false);
                        DevId = (uint)DeviceIndex.MB_8297;
                        // CorrectionDone, WhiteLightSwitch and SaveSetting test bUseIT8295 to
                        // reach mcu8295.
                        bUseIT8295 = true;
                    }
                    else if(LedCtrlBy == LED_CTRL_BY.IT86xx || LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB)
                    {
                        #region IT86xx RGBHeader
                        ShareMethods.CopyLayoutInfo(lstLayout);
                        //
                        try
                        {
                            // The type is loaded by name at run time. If the assembly or type is
                            // missing, Type.GetType returns null and CreateInstance throws, and
                            // the catch below turns that into ret = false.
                            Type itype = Type.GetType("LedIoControl.LedControl, LedIoControl");
                            object[] args = new object[2] { LedIdv3, LedIdv4 };
                            assLedIoControl = Activator.CreateInstance(itype, args);
                            IocScenObj = new SceneObject();
                            IocScenObj.GetCfgXmlPath(usdata2Xml);
                            //
                            if(it86xx_argb1_calib > 0 && it86xx_argb1_calib < 6)
                            {
                                // Stored settings are reapplied only in the range 1 to 5; 0 and
                                // anything from 6 up are skipped.
                                assLedIoControl.Adjust_IT86xx_RGB_ARGB(0, (byte)it86xx_argb1_calib);
                            }
                            if(it86xx_argb2_calib > 0 && it86xx_argb2_calib < 6)
                            {
                                assLedIoControl.Adjust_IT86xx_RGB_ARGB(1, (byte)it86xx_argb2_calib);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogFile.wrLog("[ex524]: Initial(), Load IOLight.dll fail, " + ex.Message);
                            ret = false;
                        }
                        // DevId is set even when loading the library failed.
                        DevId = (uint)(LedCtrlBy == LED_CTRL_BY.IT86xx ? DeviceIndex.MB_IT86xx_RGBHeader : DeviceIndex.MB_IT86xx_ARGBHeader);
                        //
                        #endregion
                    }
                    //
                }
                else //LED ctrl by IT5666                
                {
                    // Connects, reorganises and records firmware as the invalid-board branch below
                    // does, without any layout, XML or Gen2 handling.
                    ConnectMCU_2();
                    if (coll97.McuCount < 1)
                    {
                        LogFile.wrLog("[err_005]: Can't found MCU on motherboard.");
                        return false;
                    }
                    #region Merge X-Dock ------
                    if (coll97.McuCount > 1)
                    {
                        coll97.Reorganize();
                    }
                    if (coll97.lstM97[0].uFwVer != 0)
                    {
                        McuFwVer = coll97.lstM97[0].uFwVer;
                        SetRegVal("MCUFwVer", (int)McuFwVer);
                    }
                    DevId = (uint)DeviceIndex.MB_5666;
                    #endregion
                    //
                }
            }
            else if(LedIdv4 != 0)
            {
                ConnectMCU_2();
                if (coll97.McuCount < 1)
                {
                    LogFile.wrLog("[err_009]: Can't found MCU on motherboard.");
                    return false;
                }
                if (coll97.McuCount > 1)
                {
                    coll97.Reorganize();
                }
                if (coll97.lstM97[0].uFwVer != 0)
                {
                    McuFwVer = coll97.lstM97[0].uFwVer;
                    SetRegVal("MCUFwVer", (int)McuFwVer);
                }
                DevId = (uint)DeviceIndex.MB_5666;
            }
            return ret;
        }
        //
        private int SUCCEEDED(uint _u)
        {
            // Maps a status code to this interface's convention: 0 stays 0, and any nonzero status
            // becomes E_FAIL.
            if (_u == 0) return 0;
            return E_FAIL;
        }
        //
        /// <summary>
        /// [20200130]: Scan Gen2 strip and create xml file.
        /// </summary>        
        private void ChkGen2ARGBCfg(int scanFlag)
        {
            // Called from Initial's background task; the scan goes through coll97 with its second
            // argument set to true.
            coll97.ScanGen2Strip(scanFlag, true);
        }
        /// <summary>
        /// [20200415] : Check platforms which support wave 1.0
        /// </summary>
        /// <returns>true or false.</returns>
        private bool chk_platform_for_wave1()
        {
            // Returns true only for the listed MB_Id values. Every id listed here also appears in
            // chk_platform_for_wave2, which adds 0x16, 0x17 and 0x23.
            switch ((int)MB_Id)
            {
                #region Addd Project
                case 0x18:
                case 0x19:
                case 0x1B:
                case 0x1C:
                case 0x1F:
                case 0x20:
                //Project 1
                case 0x6F:
                case 0x70:
                //Project 2
                case 0x72:
                case 0x73:
                case 0x75:
                case 0x77:
                case 0x78:
                case 0x79:
                case 0x7B:
                //
                case 0xC9:
                case 0xCD:
                case 0xCF:
                    return true;
                #endregion
                default:                    
                    break;
            }
            
            return false;
        }
        /// <summary>
        /// [20190902]: Check platforms which support wave 2.0
        /// </summary>
        /// <returns></returns>
        private bool chk_platform_for_wave2()
        {
            // Any id not listed returns false.
            switch ((int)MB_Id)
            {
                #region Addd Project
                case 0x16:
                case 0x17:
                case 0x18:
                case 0x19:
                case 0x1B:
                case 0x1C:
                case 0x1F:
                case 0x20:
                case 0x23:
                //Project 1
                case 0x6F:
                case 0x70:
                //Project 2
                case 0x72:
                case 0x73:
                case 0x75:
                case 0x77:
                case 0x78:
                case 0x79:
                case 0x7B:
                //
                case 0xC9:
                case 0xCD:
                case 0xCF:
                    return true;
                #endregion
                default:
                    break;
            }

            return false;
        }
        /// <summary>
        /// [20200413] : Read platform name from register.
        /// </summary>
        /// <returns>0: Success, OR In area of error code.</returns>
        private uint GetPlatform()
        {
            uint ret = 0;
            // rKey is replaced by the opened subkey, so the finally block closes that subkey. A
            // missing subkey leaves it null and sets the error code.
            RegistryKey rKey = Registry.LocalMachine;
            string sKeyPath = @"HARDWARE\DESCRIPTION\System\CentralProcessor\0";

            try
            {
                rKey = rKey.OpenSubKey(sKeyPath);
                if (rKey != null)
                {
                    // A missing value yields the empty default and counts as failure. Matching
                    // ignores case and tests intel first, then amd. A name containing neither
                    // leaves MB_Platform unchanged and still returns 0.
                    string strBuf = (string)rKey.GetValue("ProcessorNameString", ""); //REG_SZ
                    if (strBuf != null && !string.IsNullOrEmpty(strBuf))
                    {
                        if (strBuf.ToLower().Contains("intel"))
                        {
                            MB_Platform = PLATFORM.INTEL_PLATFORM;
                        }
                        else if (strBuf.ToLower().Contains("amd"))
                        {
                            MB_Platform = PLATFORM.AMD_PLATFORM;
                        }
                    }
                    else
                    {
                        ret = ERROR_INVALID_OPERATION;//"1" - Can't get hardware id.
                    }
                }
                else
                {
                    ret = ERROR_INVALID_OPERATION;//"1" - Can't get hardware id.                    
                }
            }
            catch(Exception ex)
            {
                // Any exception, such as a non-string value failing the cast, is logged and
                // reported as ERROR_INVALID_OPERATION.
                ret = ERROR_INVALID_OPERATION;  //"1" - Open subkey failed, 
                LogFile.wrLog("[ex391]: GetPlatform(), " + ex.Message);                
            }
            //
            finally
            {
                if (rKey != null) rKey.Close();
            }
            //
            return ret;
        }
        
        /// <summary>
        /// For SMBCtrl.dll Obsolated, no more used.
        /// </summary>
        /// <returns></returns>
        private bool InitSMBCtrl()
        {
            bool ret = false;
            return ret;
        }

        /// <summary>
        /// False when LedFuncType is 0 or no bit of bitmask is set in LedIdv4. For LedIdv4 0x5,
        /// mask 0x4 gives true and mask 0x2 gives false; a mask with several bits passes if any one
        /// of them is set.
        /// </summary>
        private bool ModeSupport(uint bitmask)
        {
            //LedIdv4
            if (LedFuncType == 0) return false;
            //
            if ((LedIdv4 & bitmask) <= 0) return false;
            return true;
        }
    }
}
