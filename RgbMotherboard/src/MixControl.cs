/*
 * Drives a board's lighting through two channels. One is an object created by reflection from a
 * type name, which handles divisions below 2. The other is an HID-connected MCU wrapper, which
 * handles division 2 and up. The constructor builds both only for MixType1, and afterwards bInitOK
 * gates every public method except CopyLayoutInfo and GetLedParamList. CopyLayoutInfo must run
 * first, since it stores the zone-to-division layout that the effect methods consult. For
 * addressable strips, AdvnacedSetMode records which headers want the V2 effect, ScanGen2Strip
 * compares header info files before and after a scan, and ApplyArgb20Eff acts only where both
 * agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;

using RgbCommon;
using RgbMotherboard.IT8297_5702;
using System.Drawing;

namespace RgbMotherboard
{
    /// <summary>
    /// Usable only when the constructor sets up both channels; otherwise every guarded method
    /// returns early, returns 0, or returns ERROR_INVALID_OPERATION.
    /// </summary>
    class MixControl
    {
        #region Error code Constant define
        internal const uint ERROR_SUCCESS = 0;
        /// <summary>
        /// Returned when the controller is not initialised, when SetLedEffect3 gets an unlisted
        /// pattern, or when AdvnacedSetMode throws.
        /// </summary>
        internal const uint ERROR_INVALID_OPERATION = 4317;
        #endregion
        private int iCtrlType = 0;
        /// <summary>
        /// m_VId, devUp and m_ReportId go unchanged to ConnectDevice together with the product id;
        /// GetConnectedList receives only m_VId and the product id.
        /// </summary>
        private ushort m_VId = 0x048D;
        private ushort devUp = 0xFF89;
        private ushort m_ReportId = 0xCC;

        public uint LedId { get; set; }

        /// <summary>
        /// Bit mask rebuilt by CopyLayoutInfo: bit 0 when zone 0 or 1 maps to division 0, bit 1
        /// when one maps to division 1. SetLedEffect3 sends the mode to the reflected object once
        /// for each set bit.
        /// </summary>
        int analog_led = 0;
        /// <summary>
        /// Holds the ARGB_V2_1 and ARGB_V2_2 bits set by AdvnacedSetMode for divisions 2 and 3. It
        /// is reset to 0 by AdvnacedSetMode and by disable_DLED_direct_control, and read by
        /// ApplyArgb20Eff.
        /// </summary>
        int iArgb20Flag2 = 0;

        /// <summary>
        /// Starts true, but the constructor clears it for any control type other than MixType1 and
        /// whenever the reflected object or the HID device cannot be obtained.
        /// </summary>
        private bool bInitOK = true;
        private string CurrentPath = "";
        private string szModelName = "";

        uint uLedId3, uLedId4;

        /// <summary>
        /// Created by init_it86xx_ctrl_obj and reached only through InvokeMember with
        /// "Set_IT86xx_LedMode", so its type is not known at compile time.
        /// </summary>
        private System.Object assLedIoControl;
        private MBIdentify mbId;
        private LED_CTRL_BY lED_CTRL_BY;
        private MCU_8297 MCU;

        /// <summary>
        /// Has 256 slots filled by ConnectDevice; the constructor reads the slot at the first
        /// device's devNum for its feature length.
        /// </summary>
        HID_ReportByteLengt[] MyReportLength = new HID_ReportByteLengt[256];
        List<LEDParam> m_lstAdvSetting = new List<LEDParam>();
        /// <summary>
        /// Per-header support bits and match flags, written by ScanGen2StripLeds, copied out by
        /// UpdateGen2StripCfg and checked by ApplyArgb20Eff.
        /// </summary>
        Gen2StripCfg g2_strip_cfg = new Gen2StripCfg();

        /// <summary>
        /// Allocated by connect_mcu with one entry per connected device; stays null when nothing
        /// connects.
        /// </summary>
        Connected_Devices[] cdevlist;
        /// <summary>
        /// Null until CopyLayoutInfo runs. GetDivisionMapping reads its Count, so AdvnacedSetMode
        /// called earlier throws inside its try block and returns ERROR_INVALID_OPERATION.
        /// </summary>
        List<LED_LAYOUT> lstMapp;

        /// <summary>
        /// Only MixType1 connects anything: it creates the reflected object, connects to product id
        /// 0x8950 and builds the MCU wrapper from the first device found. The MCU is built whenever
        /// a device connects, even if the reflected object failed, but bInitOK is then still
        /// cleared.
        /// </summary>
        public MixControl(uint _ledId3, uint _ledId4, MBIdentify _mbid, string _cur_path, string modelName, LED_CTRL_BY ctrl_type)
        {
            int iConnectCount = 0;

            uLedId3 = _ledId3;
            uLedId4 = _ledId4;
            mbId = _mbid;
            CurrentPath = _cur_path;
            szModelName = modelName;
            lED_CTRL_BY = ctrl_type;

            if(ctrl_type == LED_CTRL_BY.MixType1)
            {
                iCtrlType = 1;

                // The result is checked only after the connect attempt, so a reflection failure
                // does not skip the HID connection.
                bool bResult = init_it86xx_ctrl_obj();

                iConnectCount = connect_mcu(0x8950);
                if(iConnectCount > 0)
                {
                    // Only the first connected device is used, and its devNum indexes
                    // MyReportLength.
                    int iDevIdx = cdevlist[0].devNum;
                    MCU = new MCU_8297(iDevIdx, MyReportLength[iDevIdx].FeatureLength, uLedId4, mbId, CurrentPath, modelName, lED_CTRL_BY);
                } else
                    LogFile.wrLog(string.Format("[fatalErr_478]: IT82950 is not found."), false);

                if (bResult == false || iConnectCount == 0) bInitOK = false;
            }
            else
                bInitOK = false;
        }

        /// <summary>
        /// Stores a copy of the layout list and rebuilds analog_led from zones 0 and 1 only. div
        /// carries over between iterations: if zone 1 has no layout entry, GetDivisionMapping
        /// leaves div at zone 0's value, so the same bit is set again. An empty list yields -1,
        /// which matches no case.
        /// </summary>
        public void CopyLayoutInfo(List<LED_LAYOUT> _list)
        {
            int div = 0, mappIdx = 0;
            lstMapp = _list.ToList();
            analog_led = 0;
            for(int i = 0; i < 2; i++)
            {
                GetDivisionMapping(i, ref div, ref mappIdx);
                // A zone mapped to division 2 or higher ends the loop. For example, zone 0 to 2
                // breaks at once, so analog_led stays 0 even if zone 1 maps to 0.
                if (div > 1)
                    break;

                switch (div)
                {
                    case 0:
                        // Any zone mapping to 0 sets bit 0 and keeps bits already set. For example,
                        // zone 0 to 0 then zone 1 to 0 leaves analog_led = 1.
                        analog_led |= 1;
                        break;
                    case 1:
                        // Division 1 sets bit 1. Zone 0 to 0 with zone 1 to 1 gives analog_led =
                        // 3, so SetLedEffect3 drives both onboard divisions.
                        analog_led |= 2;
                        break;
                }
            }
        }

        public void ClearRunScnZoneList()
        {
            if (!bInitOK) return;

            MCU.ClearRunSceneZoneList();
        }

        /// <summary>
        /// Stops the scene tasks first, then empties the run-scene zone list through
        /// ClearRunScnZoneList, which repeats the bInitOK check.
        /// </summary>
        public void StopScnTasks()
        {
            if (!bInitOK) return;
            MCU.stop_scene_tasks();

            ClearRunScnZoneList();
        }

        public void ClearParameter(int ifrom = 0)
        {
            if (!bInitOK) return;
            MCU.ClearIT8297Parameter(ifrom);
        }

        public void StopDigitalLedEffect()
        {
            if (!bInitOK) return;
            MCU.StopEffectThread();
        }

        /// <summary>
        /// Takes the first layout whose zIdx equals _divis and returns its mapTo and mcu_idx. An
        /// empty list returns -1 for both. A non-empty list with no match leaves the ref arguments
        /// as the caller passed them, which is why AdvnacedSetMode starts them at -1.
        /// </summary>
        void GetDivisionMapping(int _divis, ref int real_divis, ref int mcu_idx)
        {
            if(lstMapp.Count == 0)
            {
                real_divis = -1;
                mcu_idx = -1;
                return;
            }

            foreach(LED_LAYOUT _layout in lstMapp)
            {
                if(_layout.zIdx == _divis)
                {
                    real_divis = _layout.mapTo;
                    mcu_idx = _layout.mcu_idx;
                    break;
                }
            }
        }
        /// <summary>
        /// Clearing the V2 flags means a later ApplyArgb20Eff sends nothing until AdvnacedSetMode
        /// sets them again; direct control for the strip is then ended.
        /// </summary>
        public void disable_DLED_direct_control(SEL_DSTRIP iStrip)
        {
            if (!bInitOK) return;

            if (iArgb20Flag2 != 0)
                iArgb20Flag2 = 0;

            MCU.dstrip_direct_control_end(iStrip);
        }

        /// <summary>
        /// Acts only when iZone is -1; any other zone returns 0 without touching hardware. The
        /// pattern is translated to an MCU mode, while the raw pattern number goes to the reflected
        /// object for each analog_led bit. The MCU result is returned.
        /// </summary>
        public uint SetLedEffect3(PatternType _pType, int iColor, int speedLv = -1, int BrightnessLv = 9, int iZone = -1, bool bApplyNow = true)
        {
            uint result = 0;
            LMode_8297 _effMode = LMode_8297.Static;

            if (!bInitOK) return ERROR_INVALID_OPERATION;

            if(iZone == -1)
            {
                switch(_pType)
                {
                    // Off_All is sent as Static with the color forced to 0, and that zero color
                    // also reaches the reflected object.
                    case PatternType.Off_All:
                        _effMode = LMode_8297.Static;
                        iColor = 0x00;
                        break;
                    case PatternType.Static:
                        _effMode = LMode_8297.Static;
                        break;
                    case PatternType.Breathing:
                        _effMode = LMode_8297.Breathing;
                        break;
                    case PatternType.Spectrum_Cycle:
                        _effMode = LMode_8297.Spectrum_Cycle;
                        break;
                    case PatternType.Comet:
                        _effMode = LMode_8297.Comet;
                        break;
                    case PatternType.Wave:
                        _effMode = LMode_8297.Wave_IT8296;
                        break;
                    case PatternType.DropDrop_IT8296:
                        _effMode = LMode_8297.DropDrop_IT8296;
                        break;
                    case PatternType.Rainbow_IT8296:
                        _effMode = LMode_8297.Rainbow_IT8296;
                        break;
                    case PatternType.Flood_IT8296:
                        _effMode = LMode_8297.Flood_IT8296;
                        break;
                    case PatternType.Meteor_IT8297:
                        _effMode = LMode_8297.Meteor_IT8297;
                        break;
                    case PatternType.Firework_IT8297:
                        _effMode = LMode_8297.Firework_IT8297;
                        break;
                    case PatternType.Power_IT8297:
                        _effMode = LMode_8297.Power_IT8297;
                        break;
                    case PatternType.ColorChange_IT8297:
                        _effMode = LMode_8297.ColorChange_IT8297;
                        break;
                    // These three keep the Static default, so they still reach the reflected
                    // object and MCU.SetLedEffect as Static.
                    case PatternType.Args2_PMode:
                    case PatternType.ArgbEffect_V2:
                    case PatternType.I2C_SCENE:
                        break;
                    // Unlisted patterns return before anything is sent, leaving both channels
                    // unchanged.
                    default:
                        return ERROR_INVALID_OPERATION;
                }

                
                if ((analog_led & 1) != 0)
                    assLedIoControl.GetType().InvokeMember("Set_IT86xx_LedMode", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, assLedIoControl, new object[] { 0, (int)_pType, iColor });
                if ((analog_led & 2) != 0)
                    assLedIoControl.GetType().InvokeMember("Set_IT86xx_LedMode", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, assLedIoControl, new object[] { 1, (int)_pType, iColor });                
                

                // The zone argument is always -1 here, because only iZone -1 reaches this call.
                result = MCU.SetLedEffect(_effMode, iColor, speedLv, BrightnessLv, -1, bApplyNow);
            }

            return result;
        }

        /// <summary>
        /// Parses a JSON list of LEDParam indexed by zone number, stops all running effects, then
        /// programs each mapped zone. The list needs at least lstMapp.Count entries; a shorter one
        /// throws and is reported as ERROR_INVALID_OPERATION. result reflects only the last
        /// MCU.AdvancedSetMode call. Zones handled by the reflected object, scene zones and V2
        /// zones leave it unchanged.
        /// </summary>
        public uint AdvnacedSetMode(string jsStr, int iSpecialCase)
        {
            uint result = 0;
            bool bHaveScns = false;

            if (!bInitOK) return ERROR_INVALID_OPERATION;

            try
            {
                // Reset here so the V2 flags reflect only this call's list.
                iArgb20Flag2 = 0;

                // The stored list is cleared before the parse replaces the field. Lists already
                // returned by GetLedParamList are separate copies and keep their items.
                m_lstAdvSetting?.Clear();
                m_lstAdvSetting = (List<LEDParam>)Json_Fun.From_Json_String(jsStr, typeof(List<LEDParam>));

                // Parameters are cleared and the effect, scene and V2 tasks are stopped before any
                // zone is written, so tasks from a previous call do not keep running beside the
                // new settings.
                ClearParameter(0);
                StopDigitalLedEffect();
                StopScnTasks();
                StopARGB20Tasks();
                
                for (int i = 0; i < lstMapp.Count; i++)
                {
                    int _divis = -1, mappIdx = -1;

                    GetDivisionMapping(i, ref _divis, ref mappIdx);
                    // Zones with no layout entry keep -1 and are skipped.
                    if (_divis == -1) continue;

                    uint[] re_color = new uint[3];
                    re_color[0] = (uint)m_lstAdvSetting[i].ledColor0;
                    re_color[1] = (uint)m_lstAdvSetting[i].ledColor1;
                    re_color[2] = (uint)m_lstAdvSetting[i].ledColor2;

                    int sp_Lv = m_lstAdvSetting[i].spLv;
                    int bri_Lv= m_lstAdvSetting[i].briLv;

                    if(_divis < 2)  //For M/B LED
                    {
                        // Divisions 0 and 1 get the raw ledMode and only ledColor0; speed,
                        // brightness and the other two colors are not passed.
                        assLedIoControl.GetType().InvokeMember("Set_IT86xx_LedMode", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, assLedIoControl, new object[] { _divis, m_lstAdvSetting[i].ledMode, m_lstAdvSetting[i].ledColor0});
                        continue;
                    }

                    switch((PatternType)m_lstAdvSetting[i].ledMode)
                    {
                        // Off_All writes Static with color 0, speed 0, brightness 9 and special
                        // case 0, ignoring the entry's own levels.
                        case PatternType.Off_All:
                            re_color[0] = 0;
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Static, re_color, 0, 9, 0);
                            break;
                        // Only Static, Spectrum_Cycle, Breathing and ColorChange pass iSpecialCase
                        // on; every other MCU mode receives 0.
                        case PatternType.Static:    
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Static, re_color, sp_Lv, bri_Lv, iSpecialCase);
                            break;
                        case PatternType.Spectrum_Cycle:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Spectrum_Cycle, re_color, sp_Lv, bri_Lv, iSpecialCase); //3
                            break;
                        case PatternType.Breathing:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Breathing, re_color, sp_Lv, bri_Lv, iSpecialCase); //2
                            break;
                        case PatternType.ColorChange_IT8297:    
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.ColorChange_IT8297, re_color, sp_Lv, bri_Lv, iSpecialCase); //51
                            break;
                        case PatternType.Comet:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Comet, re_color, sp_Lv, bri_Lv, 0);
                            break;
                        case PatternType.Wave:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Wave_IT8296, re_color, sp_Lv, bri_Lv, 0); //100
                            break;
                        case PatternType.DropDrop_IT8296:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.DropDrop_IT8296, re_color, sp_Lv, bri_Lv, 0);    //101
                            break;
                        case PatternType.Rainbow_IT8296:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Rainbow_IT8296, re_color, sp_Lv, bri_Lv, 0);    //102
                            break;
                        case PatternType.Flood_IT8296:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Flood_IT8296, re_color, sp_Lv, bri_Lv, 0);  //103
                            break;
                        case PatternType.Thunder_IT8297:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Thunder_IT8297, re_color, sp_Lv, bri_Lv, 0);    //104
                            break;
                        case PatternType.Meteor_IT8297:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Meteor_IT8297, re_color, sp_Lv, bri_Lv, 0);  //105
                            break;
                        case PatternType.River_IT8297:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.River_IT8297, re_color, sp_Lv, bri_Lv, 0);  //106
                            break;
                        case PatternType.Firework_IT8297:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Firework_IT8297, re_color, sp_Lv, bri_Lv, 0);   //107
                            break;
                        case PatternType.Power_IT8297:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Power_IT8297, re_color, sp_Lv, bri_Lv, 0);  //109
                            break;
                        case PatternType.Scan_IT8297:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Scan_IT8297, re_color, sp_Lv, bri_Lv, 0);   //108
                            break;
                        case PatternType.StarSky_IT8297:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.StarSky_IT8297, re_color, sp_Lv, bri_Lv, 0);    //110
                            break;
                        case PatternType.Twinkling:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Twinkling, re_color, sp_Lv, bri_Lv, 0);   //111
                            break;
                        case PatternType.Music:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.Music, re_color, sp_Lv, bri_Lv, 0); //121
                            break;
                        case PatternType.I2C_SCENE:
                            result = MCU.AdvancedSetMode(_divis, LMode_8297.I2C_SCENE, re_color, sp_Lv, bri_Lv, 0); //6
                            break;
                        case PatternType.Args2_PMode:   //Argb Fan use this case
                            // Scene zones are only queued here. Scene data is loaded once per
                            // call, guarded by bHaveScns, however many zones use it.
                            MCU.AddToRunSceneZoneList(_divis);
                            if (!bHaveScns)
                            {
                                MCU.LoadScenesData();
                                bHaveScns = true;
                            }
                            break;
                        case PatternType.ArgbEffect_V2:
                            // Division 2 sets ARGB_V2_1 and division 3 sets ARGB_V2_2; other
                            // divisions set nothing. Nothing is sent now, because ApplyArgb20Eff
                            // acts on these bits later.
                            if (_divis == 2)
                                iArgb20Flag2 |= APP_DEF.ARGB_V2_1;
                            else if (_divis == 3)
                                iArgb20Flag2 |= APP_DEF.ARGB_V2_2;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the block is logged and turned into ERROR_INVALID_OPERATION;
                // zones programmed before it stay programmed.
                LogFile.wrLog(string.Format("[ex559]: MixControl.AdvancedSetMode(), {0}", ex.Message), false);
                result = MixControl.ERROR_INVALID_OPERATION;
            }
            return result;
        }

        /// <summary>
        /// Forwards the apply mask unchanged, including the default -1.
        /// </summary>
        public uint Apply(int _ApplyBit = -1)
        {
            if (!bInitOK) return ERROR_INVALID_OPERATION;

            return MCU.Apply(_ApplyBit);
        }

        /// <summary>
        /// Returns a new list, so adding or removing items does not change the stored settings. It
        /// is not gated by bInitOK and is empty before the first AdvnacedSetMode.
        /// </summary>
        public List<LEDParam> GetLedParamList()
        {
            return m_lstAdvSetting.ToList();
        }

        //***********************************************************************************
        //For Calibration(mb_5702_calibration.cs)
        //***********************************************************************************
        public void SetCalibrationDivis(int strip)
        {
            if (!bInitOK) return;
            MCU.SetCalibrationDivis(strip);
        }
        public void SetStripPinDefine(int _func)
        {
            if (!bInitOK) return;
            MCU.SetStripPinDefine(_func);
        }

        public void CalibrateShowColor(Color c)
        {
            if (!bInitOK) return;
            MCU.CalibrateShowColor(c);
        }

        public void GetCalibrationValue(int step, int see_color)
        {
            if (!bInitOK) return;
            MCU.GetCalibrationValue(step, see_color);
        }

        /// <summary>
        /// Ends the calibration sequence by calling MCU.SaveSetting.
        /// </summary>
        public void Calibrate_Done()
        {
            if (!bInitOK) return;
            MCU.SaveSetting();
        }

        //***********************************************************************************
        //Gen 2 Strip
        //***********************************************************************************
        public int SuppGen2StripDetect()
        {
            // Returns 0 when not initialised, otherwise the value from MCU.Gen2StripDetectSupport.
            if (!bInitOK) return 0;

            return MCU.Gen2StripDetectSupport();
        }

        string getMethodName() { return System.Reflection.MethodBase.GetCurrentMethod().Name; }

        /// <summary>
        /// Snapshots the header's info file, asks the MCU to scan, then rereads the file to decide
        /// whether the attached strip matches the previous scan. All four strips pick a path and
        /// are scanned, but only Strip_0 and Strip_1 update g2_strip_cfg. Unknown strip values
        /// return before scanning.
        /// </summary>
        public void ScanGen2StripLeds(LED_Strip _strip, bool bReScan = true)
        {
            string sOldFile = "", sPath = "";

            if (!bInitOK) return;

            switch (_strip)
            {
                case LED_Strip.Strip_0:
                    sPath = jsFiles.ArgbG2Header0Info;
                    break;
                case LED_Strip.Strip_1:
                    sPath = jsFiles.ArgbG2Header1Info;
                    break;
                case LED_Strip.Strip_2:
                    sPath = jsFiles.ArgbG2Header2Info;
                    break;
                case LED_Strip.Strip_3:
                    sPath = jsFiles.ArgbG2Header3Info;
                    break;
                default:
                    return;
            }

            // An absent file leaves sOldFile empty, which the match test treats as a first scan.
            if (File.Exists(sPath))
                sOldFile = File.ReadAllText(sPath);

            MCU.GetGen2StripLeds(_strip, bReScan);

            switch (_strip)
            {
                case LED_Strip.Strip_0:
                    // The support bit is cleared first and set again only when the fresh info
                    // reports at least one strip. If the file is missing after the scan, the bit
                    // stays cleared and Header0IsMatch keeps its previous value.
                    g2_strip_cfg.SupportFlag &= ~(int)Gen2StripSuppFlag.Strip_0;
                    if (File.Exists(jsFiles.ArgbG2Header0Info))
                    {
                        jsFiles.header0_info = File.ReadAllText(jsFiles.ArgbG2Header0Info);
                        Gen2StripInfo h_0 = (Gen2StripInfo)Json_Fun.From_Json_String(jsFiles.header0_info, typeof(Gen2StripInfo));

                        if (h_0.numStrip > 0)
                        {
                            g2_strip_cfg.SupportFlag |= (int)Gen2StripSuppFlag.Strip_0;
                            // Example: an empty snapshot gives match 1, identical text gives 1,
                            // and any difference in text gives 0.
                            if (sOldFile == "")
                                g2_strip_cfg.Header0IsMatch = 1;
                            else
                                g2_strip_cfg.Header0IsMatch = (sOldFile == jsFiles.header0_info)? 1:0;
                        }
                        else
                            g2_strip_cfg.Header0IsMatch = 0;

                        // A mismatch, including a scan reporting zero strips, deletes the header's
                        // setting file.
                        if (g2_strip_cfg.Header0IsMatch == 0 && File.Exists(jsFiles.ArgbG2Header0Setting))
                        {
                            File.Delete(jsFiles.ArgbG2Header0Setting);
                        }
                    }
                    break;
                case LED_Strip.Strip_1:
                    // Follows the same steps as Strip_0, using header 1's files and flags.
                    g2_strip_cfg.SupportFlag &= ~(int)Gen2StripSuppFlag.Strip_1;
                    if (File.Exists(jsFiles.ArgbG2Header1Info))
                    {
                        jsFiles.header1_info = File.ReadAllText(jsFiles.ArgbG2Header1Info);
                        Gen2StripInfo h_1 = (Gen2StripInfo)Json_Fun.From_Json_String(jsFiles.header1_info, typeof(Gen2StripInfo));

                        if (h_1.numStrip > 0)
                        {
                            g2_strip_cfg.SupportFlag |= (int)Gen2StripSuppFlag.Strip_1;
                            if (sOldFile == "")
                                g2_strip_cfg.Header1IsMatch = 1;
                            else
                                g2_strip_cfg.Header1IsMatch = (sOldFile == jsFiles.header1_info) ? 1 : 0;
                        }
                        else
                            g2_strip_cfg.Header1IsMatch = 0;

                        if (g2_strip_cfg.Header1IsMatch == 0 && File.Exists(jsFiles.ArgbG2Header1Setting))
                        {
                            File.Delete(jsFiles.ArgbG2Header1Setting);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Uses the same ARGB_V2_1 and ARGB_V2_2 bits as iArgb20Flag2, mapping them to Strip_0 and
        /// Strip_1 respectively.
        /// </summary>
        public void ScanGen2Strip(int _scan_flag, bool bReScan = true)
        {
            if (!bInitOK) return;
            if((_scan_flag & APP_DEF.ARGB_V2_1) != 0)
                ScanGen2StripLeds(LED_Strip.Strip_0, bReScan);

            if ((_scan_flag & APP_DEF.ARGB_V2_2) != 0)
                ScanGen2StripLeds(LED_Strip.Strip_1, bReScan);
        }

        public void UpdateGen2StripCfg(ref Gen2StripCfg _cfg)
        {
            // When not initialised, _cfg is left as the caller passed it.
            if (!bInitOK) return;
            _cfg.SupportFlag = g2_strip_cfg.SupportFlag;
            _cfg.Header0IsMatch = g2_strip_cfg.Header0IsMatch;
            _cfg.Header1IsMatch = g2_strip_cfg.Header1IsMatch;
            _cfg.Header2IsMatch = g2_strip_cfg.Header2IsMatch;
            _cfg.Header3IsMatch = g2_strip_cfg.Header3IsMatch;
        }

        public void StopARGB20Tasks()
        {
            if (!bInitOK) return;
            MCU.StopArgb20LedEffTasks(31);
        }

        /// <summary>
        /// Applies the V2 effect to a header only when AdvnacedSetMode flagged it and the last scan
        /// matched, so the order is AdvnacedSetMode, ScanGen2Strip, then this call. Example:
        /// ARGB_V2_1 set but Header0IsMatch 0 sends nothing for Strip_0.
        /// </summary>
        public void ApplyArgb20Eff()
        {
            if (!bInitOK) return;

            LogFile.wrLog(string.Format("[msg_9401]: SupportFlag = {0}, Header0IsMatch = {1}, Header1IsMatch = {2}", g2_strip_cfg.SupportFlag, g2_strip_cfg.Header0IsMatch, g2_strip_cfg.Header1IsMatch), false);

            if ((iArgb20Flag2 & APP_DEF.ARGB_V2_1) != 0 && g2_strip_cfg.Header0IsMatch == 1)
            {
                LogFile.wrLog(string.Format("[msg_9411]: Call SetArgb20AdvEff() for ARGB_V2_1"), false);
                MCU.SetArgb20AdvEff(LED_Strip.Strip_0);
            }

            if ((iArgb20Flag2 & APP_DEF.ARGB_V2_2) != 0 && g2_strip_cfg.Header1IsMatch == 1)
            {
                LogFile.wrLog(string.Format("[msg_9421]: Call SetArgb20AdvEff() for ARGB_V2_2"), false);
                MCU.SetArgb20AdvEff(LED_Strip.Strip_1);
            }
        }

        #region PRIVATE SECTION
        /// <summary>
        /// Returns the device count from ConnectDevice. cdevlist is allocated and filled only when
        /// the count is positive, so callers check the count before reading it.
        /// </summary>
        private int connect_mcu(ushort pid)
        {
            int iConnects = 0;

            iConnects = InvkGHidApi.ConnectDevice(m_VId, pid, devUp, m_ReportId, MyReportLength);
            if(iConnects > 0)
            {
                cdevlist = new Connected_Devices[iConnects];
                InvkGHidApi.GetConnectedList(m_VId, pid, cdevlist);

                for(int i = 0; i < iConnects; i++)
                {
                    LogFile.wrLog(string.Format("[msg_184]: Device:{0}, FeatureLength = {1}, InputReportByteLength = {2}, OutputReportByteLength = {3}",
                    i, MyReportLength[i].FeatureLength, MyReportLength[i].InputReportLength, MyReportLength[i].OutputReportLength), false);
                }
            }

            return iConnects;
        }

        /// <summary>
        /// Creates the LED control object from its assembly-qualified type name, passing the two
        /// LED ids. If the type is not found, Type.GetType returns null and CreateInstance throws;
        /// that and any other failure is logged and returns false.
        /// </summary>
        private bool init_it86xx_ctrl_obj()
        {
            bool ret = true;

            try
            {
                Type driverExInterface = Type.GetType("LedIoControl.LedControl, LedIoControl");
                object[] args = new object[] { uLedId3, uLedId4 };
                assLedIoControl = (Activator.CreateInstance(driverExInterface, args));
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex524]: Initial(), Load IOLight.dll fail, " + ex.Message, false);
                ret = false;
            }

            return ret;
        }
        #endregion
    }   //Class
}   //Namespace
