using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using RgbCommon;
using RgbMotherboard.IT8297_5702;

namespace RgbMotherboard
{
    /// <summary>
    /// The IT8297/IT5702 controllers found on the board. RGB_Motherboard drives them all through it:
    /// a zone of the layout (LED_LAYOUT) names the controller (mcu_idx) and its division (mapTo).
    /// </summary>
    internal class Collection_8297
    {
        internal const uint ERROR_SUCCESS = 0;
        internal const uint ERROR_INVALID_OPERATION = 0x10DD;

        internal readonly List<MCU_8297> lstM97 = new List<MCU_8297>();
        internal string mCurrentPath = "";
        internal int McuCount => lstM97.Count;

        private List<LED_LAYOUT> lstMapp = new List<LED_LAYOUT>();
        private List<LEDParam> m_lstAdvSetting = new List<LEDParam>();
        private Gen2StripCfg g2_strip_cfg = new Gen2StripCfg();
        private int iArgb20Flag2 = 0;

        internal void Add(MCU_8297 m) => lstM97.Add(m);

        /// <summary>Moves the first controller that answered with a firmware version to entry 0, keeping the order of the others.</summary>
        internal void Reorganize()
        {
            List<MCU_8297> sorted = lstM97.OrderBy(m => m.uFwVer == 0).ToList();
            lstM97.Clear();
            lstM97.AddRange(sorted);
        }

        internal void CopyLayoutInfo(List<LED_LAYOUT> _list) => lstMapp = _list.ToList();

        /// <summary>Zone to (division, controller); as in MixControl, a zone with no layout entry has none (null).</summary>
        private MCU_8297 GetDivisionMapping(int _zone, out int real_divis)
        {
            LED_LAYOUT l = lstMapp.FirstOrDefault(x => x.zIdx == _zone);
            real_divis = l == null ? -1 : l.mapTo;
            return (l != null && l.mcu_idx >= 0 && l.mcu_idx < lstM97.Count) ? lstM97[l.mcu_idx] : null;
        }

        private uint ForAll(Func<MCU_8297, uint> f)
        {
            uint result = lstM97.Count == 0 ? ERROR_INVALID_OPERATION : ERROR_SUCCESS;
            foreach (MCU_8297 m in lstM97)
                if (f(m) != ERROR_SUCCESS) result = ERROR_INVALID_OPERATION;
            return result;
        }

        internal void StopScnTasks() => lstM97.ForEach(m => { m.stop_scene_tasks(); m.ClearRunSceneZoneList(); });
        internal void StopDigitalLedEffect() => lstM97.ForEach(m => m.StopEffectThread());
        // Only controllers after IT5701 are built with ARGB 2.0 objects (see ConnectMCU).
        internal void StopARGB20Tasks() => lstM97.FindAll(m => m.LedCtrlBy > LED_CTRL_BY.IT5701).ForEach(m => m.StopArgb20LedEffTasks(31));
        internal void ClearParameter(int ifrom = 0) => lstM97.ForEach(m => m.ClearIT8297Parameter(ifrom));
        internal void disable_DLED_direct_control(SEL_DSTRIP iStrip)
        {
            iArgb20Flag2 = 0;
            lstM97.ForEach(m => m.dstrip_direct_control_end(iStrip));
        }
        internal void SaveLedParameters(int iEnable = 0) => lstM97.ForEach(m => m.SaveLedParameter(iEnable));
        internal uint SaveSetting() => ForAll(m => m.SaveSetting());
        internal uint TurnOffLed() => ForAll(m => m.TurnOffLed());
        internal uint Apply(int iApplyBit = -1) => ForAll(m => m.Apply(iApplyBit));
        internal List<LEDParam> GetLedParamList() => m_lstAdvSetting.ToList();

        internal void Start_SWaveMode1(int Direction, int Speed_Lv, int Brightness_Lv, int iMcu)
        {
            for (int i = 0; i < lstM97.Count; i++)
                if (iMcu == -1 || iMcu == i) lstM97[i].Start_SWaveMode1(Direction, Speed_Lv, Brightness_Lv);
        }

        // Applied at once unless told not to, as RGB_Motherboard.UsbColor.ShortCopy.cs and .WholeClassCopy.cs call it.
        internal uint SetLedEffect(LMode_8297 mode, int iColor, int speed_Lv, int Brightness_Lv, int Divisions = -1, bool bApplyNow = true)
            => ForAll(m => m.SetLedEffect(mode, iColor, speed_Lv, Brightness_Lv, Divisions, bApplyNow));

        internal uint SetLedEffectEx(LMode_8297 mode, int iColor, int speed_Lv, int Brightness_Lv, int action_zone, bool bApplyNow = true)
            => ForAll(m => m.SetLedEffectEx(mode, iColor, speed_Lv, Brightness_Lv, (uint)action_zone, bApplyNow));

        internal uint AdvancedSetMode(int iZone, LMode_8297 mode, uint uColor, int spLv, int briLv)
        {
            MCU_8297 m = GetDivisionMapping(iZone, out int divis);
            return m == null ? ERROR_INVALID_OPERATION : m.AdvancedSetMode(divis, mode, new uint[] { uColor, 0, 0 }, spLv, briLv);
        }

        internal uint AdvancedSetMode2(int iZone, LMode_8297 mode, uint uColor, bool bApply)
        {
            MCU_8297 m = GetDivisionMapping(iZone, out int divis);
            return m == null ? ERROR_INVALID_OPERATION : m.AdvSetMode2(divis, mode, uColor, bApply);
        }

        internal uint AdvancedSetMode3(List<int> zones, LMode_8297 mode, uint uColor, bool bApply)
        {
            uint result = ERROR_SUCCESS;
            foreach (int z in zones)
                if (AdvancedSetMode2(z, mode, uColor, bApply) != ERROR_SUCCESS) result = ERROR_INVALID_OPERATION;
            return result;
        }

        /// <summary>jsStr holds the JSON list of LEDParam, one a zone; see AdvnacedSetMode4.</summary>
        internal uint AdvnacedSetMode(string jsStr, int iSpecialCase)
        {
            try
            {
                return AdvnacedSetMode4((List<LEDParam>)Json_Fun.From_Json_String(jsStr, typeof(List<LEDParam>)), iSpecialCase);
            }
            catch (Exception ex)
            {
                LogFile.wrLog(string.Format("[ex560]: Collection_8297.AdvnacedSetMode(), {0}", ex.Message), false);
                return ERROR_INVALID_OPERATION;
            }
        }

        /// <summary>
        /// Stops running effects, then writes each zone's mode to its controller. Scene zones are
        /// started from the scene data; ARGB 2.0 zones are flagged for ApplyArgb20Eff.
        /// </summary>
        internal uint AdvnacedSetMode4(List<LEDParam> lstParam, int iSpecialCase)
        {
            uint result = 0;
            if (lstM97.Count == 0) return ERROR_INVALID_OPERATION;
            m_lstAdvSetting = lstParam.ToList();
            iArgb20Flag2 = 0;
            ClearParameter(0);
            StopDigitalLedEffect();
            StopScnTasks();
            StopARGB20Tasks();

            List<MCU_8297> lstScn = new List<MCU_8297>();
            for (int i = 0; i < m_lstAdvSetting.Count; i++)
            {
                LEDParam p = m_lstAdvSetting[i];
                MCU_8297 m = GetDivisionMapping(i, out int divis);
                if (m == null) continue;
                uint[] re_color = { (uint)p.ledColor0, (uint)p.ledColor1, (uint)p.ledColor2 };
                switch ((PatternType)p.ledMode)
                {
                    case PatternType.Off_All:
                        re_color[0] = 0;
                        result = m.AdvancedSetMode(divis, LMode_8297.Static, re_color, 0, 9, 0);
                        break;
                    case PatternType.Args2_PMode:
                        m.AddToRunSceneZoneList(divis);
                        if (!lstScn.Contains(m)) { m.LoadScenesData(); lstScn.Add(m); }
                        break;
                    case PatternType.ArgbEffect_V2:
                        if (divis == 2) iArgb20Flag2 |= APP_DEF.ARGB_V2_1;
                        else if (divis == 3) iArgb20Flag2 |= APP_DEF.ARGB_V2_2;
                        break;
                    default:
                        if (!ToMode((PatternType)p.ledMode, out LMode_8297 mode, out bool bSpecial))
                        {
                            LogFile.wrLog(string.Format("[err_560]: Collection_8297.AdvnacedSetMode4(), zone {0}: pattern {1} has no controller mode.", i, p.ledMode), false);
                            result = ERROR_INVALID_OPERATION;
                            break;
                        }
                        result = m.AdvancedSetMode(divis, mode, re_color, p.spLv, p.briLv, bSpecial ? iSpecialCase : 0);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// The controller mode of a pattern, as MixControl.AdvnacedSetMode maps them (only Static, Spectrum_Cycle,
        /// Breathing and ColorChange_IT8297 keep the special case). As MCU_8297.TransferToLMode8297 maps them, flashing
        /// takes Flash and the colour cycles ColorCycle. Any other pattern has no mode.
        /// </summary>
        private static bool ToMode(PatternType p, out LMode_8297 mode, out bool bSpecial)
        {
            bSpecial = true;
            switch (p)
            {
                case PatternType.Static: mode = LMode_8297.Static; return true;
                case PatternType.Spectrum_Cycle: mode = LMode_8297.Spectrum_Cycle; return true;
                case PatternType.Breathing: mode = LMode_8297.Breathing; return true;
                case PatternType.ColorChange_IT8297: mode = LMode_8297.ColorChange_IT8297; return true;
            }
            bSpecial = false;
            switch (p)
            {
                case PatternType.Comet: mode = LMode_8297.Comet; return true;
                case PatternType.Wave: mode = LMode_8297.Wave_IT8296; return true;
                case PatternType.DropDrop_IT8296: mode = LMode_8297.DropDrop_IT8296; return true;
                case PatternType.Rainbow_IT8296: mode = LMode_8297.Rainbow_IT8296; return true;
                case PatternType.Flood_IT8296: mode = LMode_8297.Flood_IT8296; return true;
                case PatternType.Thunder_IT8297: mode = LMode_8297.Thunder_IT8297; return true;
                case PatternType.Meteor_IT8297: mode = LMode_8297.Meteor_IT8297; return true;
                case PatternType.River_IT8297: mode = LMode_8297.River_IT8297; return true;
                case PatternType.Firework_IT8297: mode = LMode_8297.Firework_IT8297; return true;
                case PatternType.Power_IT8297: mode = LMode_8297.Power_IT8297; return true;
                case PatternType.Scan_IT8297: mode = LMode_8297.Scan_IT8297; return true;
                case PatternType.StarSky_IT8297: mode = LMode_8297.StarSky_IT8297; return true;
                case PatternType.Twinkling: mode = LMode_8297.Twinkling; return true;
                case PatternType.Music: mode = LMode_8297.Music; return true;
                case PatternType.I2C_SCENE: mode = LMode_8297.I2C_SCENE; return true;
                case PatternType.Flash:
                case PatternType.Flashing: mode = LMode_8297.Flash; return true;
                case PatternType.ColorCycle:
                case PatternType.PATTERN_COLORCYCLE:
                case PatternType.PATTERN_COLORCYCLE_CYCLING: mode = LMode_8297.ColorCycle; return true;
            }
            mode = LMode_8297.None;
            return false;
        }

        /// <summary>jStr holds one LEDParam that all zones take; the zones are applied at once.</summary>
        internal uint EasySetMode(string jStr, int iSpecial)
        {
            try
            {
                LEDParam p = (LEDParam)Json_Fun.From_Json_String(jStr, typeof(LEDParam));
                int zones = Math.Max(lstMapp.Count, 1);
                uint result = AdvnacedSetMode4(Enumerable.Repeat(p, zones).ToList(), iSpecial);
                Apply();
                ApplyArgb20Eff();
                return result;
            }
            catch (Exception ex)
            {
                LogFile.wrLog(string.Format("[ex561]: Collection_8297.EasySetMode(), {0}", ex.Message), false);
                return ERROR_INVALID_OPERATION;
            }
        }

        internal void StartARGB20AdvEffect(LED_Strip strip) => lstM97.FindAll(m => m.LedCtrlBy > LED_CTRL_BY.IT5701).ForEach(m => m.SetArgb20AdvEff(strip));

        internal void ApplyArgb20Eff()
        {
            if ((iArgb20Flag2 & APP_DEF.ARGB_V2_1) != 0 && g2_strip_cfg.Header0IsMatch == 1)
                StartARGB20AdvEffect(LED_Strip.Strip_0);
            if ((iArgb20Flag2 & APP_DEF.ARGB_V2_2) != 0 && g2_strip_cfg.Header1IsMatch == 1)
                StartARGB20AdvEffect(LED_Strip.Strip_1);
        }

        internal int GetFwMSDLSwitchState() => lstM97[0].iMSDL_Switch;
        internal void SetFwMSDLSwitchState(int iSw) => lstM97[0].iMSDL_Switch = iSw;

        //For Calibration: the board's own controller (entry 0) shows the colours.
        internal void SetCalibrationDivis(int strip) => lstM97.FirstOrDefault()?.SetCalibrationDivis(strip);
        internal void SetStripPinDefine(int _func) => lstM97.FirstOrDefault()?.SetStripPinDefine(_func);
        internal void CalibrateShowColor(Color c) => lstM97.FirstOrDefault()?.CalibrateShowColor(c);
        internal void GetCalibrationValue(int step, int see_color) => lstM97.FirstOrDefault()?.GetCalibrationValue(step, see_color);
        internal void Calibrate_Done() => lstM97.FirstOrDefault()?.SaveSetting();

        /// <summary>
        /// Scans one Gen2 header. When the strip found differs from the stored info file, the
        /// header's saved settings are deleted; a first scan counts as a match.
        /// </summary>
        internal void ScanGen2StripLeds(LED_Strip _strip, bool bReScan = true)
        {
            if (lstM97.Count == 0) return;
            int idx;
            switch (_strip)
            {
                case LED_Strip.Strip_0: idx = 0; break;
                case LED_Strip.Strip_1: idx = 1; break;
                case LED_Strip.Strip_2: idx = 2; break;
                case LED_Strip.Strip_3: idx = 3; break;
                case LED_Strip.Strip_4: idx = 4; break;
                default: return;
            }
            string[] infos = { jsFiles.ArgbG2Header0Info, jsFiles.ArgbG2Header1Info, jsFiles.ArgbG2Header2Info, jsFiles.ArgbG2Header3Info, jsFiles.ArgbG2Header4Info };
            string[] settings = { jsFiles.ArgbG2Header0Setting, jsFiles.ArgbG2Header1Setting, jsFiles.ArgbG2Header2Setting, jsFiles.ArgbG2Header3Setting, jsFiles.ArgbG2Header4Setting };
            string sOldFile = File.Exists(infos[idx]) ? File.ReadAllText(infos[idx]) : "";

            lstM97[0].GetGen2StripLeds(_strip, bReScan);

            int flag = 1 << idx, match = 0;
            g2_strip_cfg.SupportFlag &= ~flag;
            if (File.Exists(infos[idx]))
            {
                string info = File.ReadAllText(infos[idx]);
                switch (idx)
                {
                    case 0: jsFiles.header0_info = info; break;
                    case 1: jsFiles.header1_info = info; break;
                    case 2: jsFiles.header2_info = info; break;
                    case 3: jsFiles.header3_info = info; break;
                    case 4: jsFiles.header4_info = info; break;
                }
                Gen2StripInfo h = (Gen2StripInfo)Json_Fun.From_Json_String(info, typeof(Gen2StripInfo));
                if (h.numStrip > 0)
                {
                    g2_strip_cfg.SupportFlag |= flag;
                    match = (sOldFile == "" || sOldFile == info) ? 1 : 0;
                }
                if (match == 0 && File.Exists(settings[idx]))
                    File.Delete(settings[idx]);
            }
            switch (idx)
            {
                case 0: g2_strip_cfg.Header0IsMatch = match; break;
                case 1: g2_strip_cfg.Header1IsMatch = match; break;
                case 2: g2_strip_cfg.Header2IsMatch = match; break;
                case 3: g2_strip_cfg.Header3IsMatch = match; break;
                case 4: g2_strip_cfg.Header4IsMatch = match; break;
            }
        }

        /// <summary>Bit ARGB_V2_1 scans Strip_0 and ARGB_V2_2 scans Strip_1.</summary>
        internal void ScanGen2Strip(int _scan_flag, bool bReScan = true)
        {
            if ((_scan_flag & APP_DEF.ARGB_V2_1) != 0) ScanGen2StripLeds(LED_Strip.Strip_0, bReScan);
            if ((_scan_flag & APP_DEF.ARGB_V2_2) != 0) ScanGen2StripLeds(LED_Strip.Strip_1, bReScan);
        }

        internal void UpdateGen2StripCfg(ref Gen2StripCfg _cfg)
        {
            _cfg.SupportFlag = g2_strip_cfg.SupportFlag;
            _cfg.Header0IsMatch = g2_strip_cfg.Header0IsMatch;
            _cfg.Header1IsMatch = g2_strip_cfg.Header1IsMatch;
            _cfg.Header2IsMatch = g2_strip_cfg.Header2IsMatch;
            _cfg.Header3IsMatch = g2_strip_cfg.Header3IsMatch;
            _cfg.Header4IsMatch = g2_strip_cfg.Header4IsMatch;
        }
    }
}
