/*
 * Applies LED settings from a JSON string to the IT86xx LED controller reached through
 * assLedIoControl, one layout index at a time. The parsed list is kept in the lstParam field, and
 * each entry t is matched to layout index t, whose zone comes from
 * ShareMethods.GetDivisionMapping. Under IT86xx_ARGB control a pattern shared by every entry can
 * be sent in one synchronised call; otherwise each zone gets its own mode, speed and brightness
 * writes, with speed and brightness levels mapped through lookup tables. Zones set to the scenes
 * pattern are gathered in lstIocRunScnZones, and the scene tasks are stopped first and started
 * again only once such zones exist.
 */
using RgbCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;

#pragma warning disable CS0612, CS0618, CS1573, CS0169, IDE1006,IDE1006,CS3008,CS3001,CS3003,CS3024, CS3016, CS3002, NETSDK1135

namespace RgbMotherboard
{
    public partial class RGB_Motherboard : RGBFI.IRGBDev, RGBFI.ICorrection, RGBFI.IDStripLight
    {
        /// <summary>
        /// Does nothing but log when assLedIoControl is null. Entry t of the JSON list must line up
        /// with layout index t. Every exception, whether from parsing, from indexing or from the
        /// controller calls, is caught and logged, so zones that come after the failure keep their
        /// old settings.
        /// </summary>
        private void SetIoLedMode(string jsStr)
        {
            // The four codes below are copied from entry 0 and used only to decide whether every
            // entry carries the same pattern settings.
            int ledModeCode = -1;		//initial value
            int ledColorCode = -1;		//initial value
            int spLvCode = -1;		//initial value
            int briLvCode = -1;		//initial value
            int spLv, briLv;
            // Starts true and is only ever cleared. Since it compares entry 0 with all the others,
            // every pass of the layout loop reaches the same answer.
            bool bIdenticalParam = true;
            // Makes sure IocScenObj.LoadScenesData runs at most once per call, however many zones
            // use the scenes pattern.
            bool bIocScenRun = false;
            byte paramCbValue;
            if (assLedIoControl == null) {
                LogFile.wrLog("[err_006]: SetIoLedMode(), assLedIoControl == null, IT86xx LED control will not availabel", false);
                return;
            }
            try {
                // The old list is cleared before the new one replaces it. If parsing throws,
                // lstParam keeps the old entries, now emptied.
                lstParam?.Clear();
                lstParam = (List<LEDParam>)Json_Fun.From_Json_String(jsStr, typeof(List<LEDParam>));
                // Scene tasks are stopped before any check on the new list, so even an empty or
                // null list leaves them stopped.
                StopIocSceneTasks();
                if ((lstParam == null) || (lstParam.Count < 1))
                    return;
                // The loop runs over the layout, not over lstParam. A list shorter than the layout
                // throws on lstParam[t], and the catch below ends the loop there.
                for (int t = 0; t < ShareMethods._lstLayout.Count; ++t) {
                    int _led_header_zone = -1;
                    int _led_header_port = -1;
                    ShareMethods.GetDivisionMapping(t, ref _led_header_zone, ref _led_header_port);
                    // A zone of -1 means this layout index has no LED header, so nothing is
                    // written for it.
                    if (_led_header_zone == -1) continue;
                    var _led_color0 = lstParam[t].ledColor0;
                    // Only this branch reads entry 0 and can use the synchronised single-call
                    // path. The else branch writes each zone directly by its zone number.
                    if (LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB) {
                        ledModeCode = lstParam[0].ledMode;
                        ledColorCode = lstParam[0].ledColor0;
                        spLvCode = lstParam[0].spLv;
                        briLvCode = lstParam[0].briLv;
                        // With a single entry there is nothing to sync across, so the per-zone
                        // path is always used.
                        if (lstParam.Count > 1) {
                            // Only these four patterns can be synced. For example, if entry 0 is
                            // Breathing and every other entry has the same mode, colour and speed,
                            // the flag stays true even when their brightness differs. Any other
                            // pattern clears it.
                            switch ((PatternType)ledModeCode) {
                                case PatternType.Breathing:
                                case PatternType.Flashing:
                                case PatternType.RainbowWave:
                                case PatternType.HorseRace:
                                    for (int lpIdx = 1; lpIdx < lstParam.Count; ++lpIdx) {
                                        // Breathing leaves brightness out of the comparison,
                                        // because its synced path never writes brightness.
                                        if ((PatternType)ledModeCode == PatternType.Breathing) {
                                            if ((lstParam[lpIdx].ledMode != ledModeCode)
                                                || (lstParam[lpIdx].ledColor0 != ledColorCode)
                                                || (lstParam[lpIdx].spLv != spLvCode)) {
                                                bIdenticalParam = false;
                                                break;
                                            }
                                        }
                                        else {
                                            // Flashing, RainbowWave and HorseRace also write
                                            // brightness when synced, so briLv must match as well.
                                            if ((lstParam[lpIdx].ledMode != ledModeCode)
                                                || (lstParam[lpIdx].ledColor0 != ledColorCode)
                                                || (lstParam[lpIdx].spLv != spLvCode)
                                                || (lstParam[lpIdx].briLv != briLvCode)) {
                                                bIdenticalParam = false;
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    bIdenticalParam = false;
                                    break;
                            }
                        }
                        else {
                            bIdenticalParam = false;
                        }
                        // The branch is chosen by this entry's own mode, while the sync flag was
                        // decided from entry 0 and the rest of the list.
                        switch ((PatternType)lstParam[t].ledMode) {
                            case PatternType.Random:
                                // The motherboard zone goes through Set_IT86xx_LedMode with -1. A
                                // header zone goes through the ARGB call with its offset from
                                // led_header1, so led_header1 maps to 0. A zone that is neither
                                // gets no write.
                                if (_led_header_zone == (int)DivType.motherboard) {
                                    // Random sends mode 0 and colour 0, not the entry's own mode
                                    // code.
                                    assLedIoControl.Set_IT86xx_LedMode(-1, 0, 0);
                                }
                                else if ((_led_header_zone >= (int)DivType.led_header1) && (_led_header_zone <= (int)DivType.led_header2)) {
                                    assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                        _led_header_zone - (int)DivType.led_header1, 0, 0);
                                }
                                break;
                            case PatternType.Static_Color:
                                if (_led_header_zone == (int)DivType.motherboard) {
                                    assLedIoControl.Set_IT86xx_LedMode(-1, 0, _led_color0);
                                }
                                else if ((_led_header_zone >= (int)DivType.led_header1) && (_led_header_zone <= (int)DivType.led_header2)) {
                                    assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                        _led_header_zone - (int)DivType.led_header1, 0, _led_color0);
                                }
                                break;
                            case PatternType.Breathing:
                                // The synced path runs on the first mapped layout index. It writes
                                // the mode once with -1, then the speed to ARGB headers 0 and 1,
                                // and returns. Every remaining zone and the scene-start check are
                                // skipped, which works because every entry holds the same
                                // settings.
                                if (bIdenticalParam) {
                                    assLedIoControl.Set_IT86xx_LedMode_ARGB_PWM_SYNC(
                                        -1, lstParam[t].ledMode, _led_color0);
                                    // Only the upper bound is clamped. For example, spLv 11
                                    // becomes 8 and reads it86xx_breath_sp_val[8], while 5 reads
                                    // entry 5 unchanged.
                                    spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                    paramCbValue = it86xx_breath_sp_val[spLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(0, lstParam[t].ledMode, paramCbValue);
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(1, lstParam[t].ledMode, paramCbValue);
                                    return;
                                }
                                // When the entries differ, each zone is written on its own: mode
                                // first, then speed through the PWM call for the motherboard or
                                // the ARGB call for a header.
                                if (_led_header_zone == (int)DivType.motherboard) {
                                    assLedIoControl.Set_IT86xx_LedMode(-1, lstParam[t].ledMode, _led_color0);
                                    spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                    paramCbValue = it86xx_breath_sp_val[spLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_PWM(-1, lstParam[t].ledMode, paramCbValue);
                                }
                                else if ((_led_header_zone >= (int)DivType.led_header1) && (_led_header_zone <= (int)DivType.led_header2)) {
                                    assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                        _led_header_zone - (int)DivType.led_header1, lstParam[t].ledMode, _led_color0);
                                    spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                    paramCbValue = it86xx_breath_sp_val[spLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                        _led_header_zone - (int)DivType.led_header1,
                                        lstParam[t].ledMode, paramCbValue);
                                }
                                break;
                            case PatternType.Flashing:
                            case PatternType.RainbowWave:
                                // Same synced shape as Breathing, but the speed comes from
                                // it86xx_flash_sp_val. Brightness is then written to the PWM
                                // target and to both ARGB headers.
                                if (bIdenticalParam) {
                                    assLedIoControl.Set_IT86xx_LedMode_ARGB_PWM_SYNC(
                                        -1, lstParam[t].ledMode, _led_color0);
                                    spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                    paramCbValue = it86xx_flash_sp_val[spLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(0, lstParam[t].ledMode, paramCbValue);
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(1, lstParam[t].ledMode, paramCbValue);
                                    // Brightness is clamped to 8 in the same way as speed and
                                    // looked up in it86xx_bri_val, a table shared by all patterns
                                    // that write brightness.
                                    briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                    paramCbValue = it86xx_bri_val[briLv];
                                    // Every brightness write passes 0x15 in the mode argument, in
                                    // place of the pattern's own code.
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_PWM(-1, 0x15, paramCbValue);
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(0, 0x15, paramCbValue);
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(1, 0x15, paramCbValue);
                                    return;
                                }
                                // Per-zone Flashing and RainbowWave: mode, speed from the flash
                                // table, then brightness, all sent to the one target for this
                                // zone.
                                if (_led_header_zone == (int)DivType.motherboard) {
                                    assLedIoControl.Set_IT86xx_LedMode(-1, lstParam[t].ledMode, _led_color0);
                                    spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                    paramCbValue = it86xx_flash_sp_val[spLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_PWM(-1, lstParam[t].ledMode, paramCbValue);
                                    briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                    paramCbValue = it86xx_bri_val[briLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_PWM(-1, 0x15, paramCbValue);
                                }
                                else if ((_led_header_zone >= (int)DivType.led_header1) && (_led_header_zone <= (int)DivType.led_header2)) {
                                    assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                        _led_header_zone - (int)DivType.led_header1, lstParam[t].ledMode, _led_color0);
                                    spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                    paramCbValue = it86xx_flash_sp_val[spLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                        _led_header_zone - (int)DivType.led_header1,
                                        lstParam[t].ledMode, paramCbValue);
                                    briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                    paramCbValue = it86xx_bri_val[briLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                        _led_header_zone - (int)DivType.led_header1, 0x15, paramCbValue);
                                }
                                break;
                            case PatternType.HorseRace:
                                // HorseRace takes its speed from the breathing table, not the
                                // flash table, but writes brightness like Flashing.
                                if (bIdenticalParam) {
                                    assLedIoControl.Set_IT86xx_LedMode_ARGB_PWM_SYNC(
                                        -1, lstParam[t].ledMode, _led_color0);
                                    spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                    paramCbValue = it86xx_breath_sp_val[spLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(0, lstParam[t].ledMode, paramCbValue);
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(1, lstParam[t].ledMode, paramCbValue);
                                    briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                    paramCbValue = it86xx_bri_val[briLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_PWM(-1, 0x15, paramCbValue);
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(0, 0x15, paramCbValue);
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(1, 0x15, paramCbValue);
                                    return;
                                }
                                // Per-zone HorseRace follows the same motherboard or header split
                                // as the other synced patterns.
                                if (_led_header_zone == (int)DivType.motherboard) {
                                    assLedIoControl.Set_IT86xx_LedMode(-1, lstParam[t].ledMode, _led_color0);
                                    spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                    paramCbValue = it86xx_breath_sp_val[spLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_PWM(-1, lstParam[t].ledMode, paramCbValue);
                                    briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                    paramCbValue = it86xx_bri_val[briLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_PWM(-1, 0x15, paramCbValue);
                                }
                                else if ((_led_header_zone >= (int)DivType.led_header1) && (_led_header_zone <= (int)DivType.led_header2)) {
                                    assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                        _led_header_zone - (int)DivType.led_header1, lstParam[t].ledMode, _led_color0);
                                    spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                    paramCbValue = it86xx_breath_sp_val[spLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                        _led_header_zone - (int)DivType.led_header1,
                                        lstParam[t].ledMode, paramCbValue);
                                    briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                    paramCbValue = it86xx_bri_val[briLv];
                                    assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                        _led_header_zone - (int)DivType.led_header1, 0x15, paramCbValue);
                                }
                                break;
                            // Scene zones get no direct write here. They are recorded so the scene
                            // tasks can drive them once started.
                            case PatternType.Pat_Scenes:
                                lstIocRunScnZones.Add(_led_header_zone);
                                // The local flag means a second scenes zone in the same call does
                                // not reload the scene data.
                                if (!bIocScenRun) {
                                    IocScenObj.LoadScenesData();
                                    bIocScenRun = true;
                                }
                                break;
                            // This case and the digital patterns below make no zone check. They
                            // always use the zone's offset from led_header1 as the ARGB header
                            // index, with a fixed mode code for each pattern.
                            case PatternType.WaterWave:
                                assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x14, _led_color0);
                                spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                // WaterWave takes its speed from it86xx_dwave_sp_val, the only
                                // pattern that uses that table.
                                paramCbValue = it86xx_dwave_sp_val[spLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x14, paramCbValue);
                                briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                paramCbValue = it86xx_bri_val[briLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x15, paramCbValue);
                                break;
                            // Rainbow, Stack, ColorfulCurve, RippleColor, LightWhip and Metor
                            // share it86xx_digital_sp_val for speed and differ only in their fixed
                            // mode code.
                            case PatternType.Rainbow:
                                assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x0d, _led_color0);
                                spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                paramCbValue = it86xx_digital_sp_val[spLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x0d, paramCbValue);
                                briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                paramCbValue = it86xx_bri_val[briLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x15, paramCbValue);
                                break;
                            // Same write order as Rainbow: mode, speed under the same code, then
                            // brightness under 0x15.
                            case PatternType.Stack:
                                assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x0e, _led_color0);
                                spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                paramCbValue = it86xx_digital_sp_val[spLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x0e, paramCbValue);
                                briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                paramCbValue = it86xx_bri_val[briLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x15, paramCbValue);
                                break;
                            // Same digital sequence, with mode code 0x0f.
                            case PatternType.ColorfulCurve:
                                assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x0f, _led_color0);
                                spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                paramCbValue = it86xx_digital_sp_val[spLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x0f, paramCbValue);
                                briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                paramCbValue = it86xx_bri_val[briLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x15, paramCbValue);
                                break;
                            // Same digital sequence, with mode code 0x10.
                            case PatternType.RippleColor:
                                assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x10, _led_color0);
                                spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                paramCbValue = it86xx_digital_sp_val[spLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x10, paramCbValue);
                                briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                paramCbValue = it86xx_bri_val[briLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x15, paramCbValue);
                                break;
                            // Same digital sequence, with mode code 0x11.
                            case PatternType.LightWhip:
                                assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x11, _led_color0);
                                spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                paramCbValue = it86xx_digital_sp_val[spLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x11, paramCbValue);
                                briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                paramCbValue = it86xx_bri_val[briLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x15, paramCbValue);
                                break;
                            // Same digital sequence, with mode code 0x12.
                            case PatternType.Metor:
                                assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x12, _led_color0);
                                spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                paramCbValue = it86xx_digital_sp_val[spLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x12, paramCbValue);
                                briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                paramCbValue = it86xx_bri_val[briLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x15, paramCbValue);
                                break;
                            // Same digital sequence with code 0x13, except that the speed comes
                            // from it86xx_colorshift_sp_val.
                            case PatternType.ColorShift:
                                assLedIoControl.Set_IT86xx_LedMode_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x13, _led_color0);
                                spLv = (lstParam[t].spLv > 8) ? 8 : lstParam[t].spLv;
                                paramCbValue = it86xx_colorshift_sp_val[spLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x13, paramCbValue);
                                briLv = (lstParam[t].briLv > 8) ? 8 : lstParam[t].briLv;
                                paramCbValue = it86xx_bri_val[briLv];
                                assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(
                                    _led_header_zone - (int)DivType.led_header1, 0x15, paramCbValue);
                                break;
                        }
                        // This runs after each zone is handled, so the tasks start as soon as the
                        // first scenes zone is recorded. The bIocSceneRunning check keeps later
                        // zones from starting them again.
                        if (!bIocSceneRunning && (lstIocRunScnZones.Count > 0)) {
                            StartIocSceneTasks();
                            LogFile.wrLog("[msg_126]: StartIocSceneTasks() is called.", false);
                        }
                    }
                    else {
                        // Outside IT86xx_ARGB control, Static_Color, Breathing and Flashing reach
                        // the single write at the bottom with no speed or brightness writes.
                        if ((PatternType)lstParam[t].ledMode != PatternType.Static_Color &&
                            (PatternType)lstParam[t].ledMode != PatternType.Breathing &&
                            (PatternType)lstParam[t].ledMode != PatternType.Flashing) {
                            switch ((PatternType)lstParam[t].ledMode) {
                                // HorseRace and RainbowWave leave the switch and also reach the
                                // bottom write.
                                case PatternType.HorseRace:
                                case PatternType.RainbowWave:
                                    break;
                                // Random is written with colour 0 and then skips the bottom write.
                                case PatternType.Random:
                                    assLedIoControl.Set_IT86xx_LedMode(_led_header_zone, lstParam[t].ledMode, 0);
                                    continue;
                                // All other patterns, including scenes and the digital ones, are
                                // skipped under this control type.
                                default:
                                    continue;
                            }
                        }
                        // Zone 0 always receives the fixed colour 0xff_0000, whatever colour the
                        // entry requests.
                        if (_led_header_zone == 0) _led_color0 = 0xff_0000;
                        // Here the zone number itself is the target, not an offset from
                        // led_header1 and not -1.
                        assLedIoControl.Set_IT86xx_LedMode(_led_header_zone, lstParam[t].ledMode, _led_color0);
                    }
                }
            }
            catch (Exception ex) {
                // Only the message is logged. The method returns normally, and any zones already
                // written keep their new settings.
                LogFile.wrLog("[ex412]: SetIoLedMode(), " + ex.Message, false);
            }
        }
    }
}
