/*
 * Runs one zone's scene playlist in an endless loop. It loads the zone's scene entries, sends each
 * entry's pattern, color, speed and brightness to the IT86xx ARGB controller through
 * assLedIoControl, and then holds that entry for its stored time before moving to the next one.
 * Timing is counted in 500 ms ticks, and the shared cancellation source cts3 is checked once per
 * tick. Once scene data is found, that check is the only way out of the loop. Entry indexes wrap
 * from 5 back to 0, so six entries play in turn.
 */
using System.Collections.Generic;
using System.Threading;

using RGBFI;
using RgbCommon;

namespace RgbMotherboard
{
    public partial class RGB_Motherboard: IRGBDev, ICorrection, IDStripLight
    {
        /// <summary>
        /// Plays the scene list for zone _real_divis until cts3 is cancelled. The controller
        /// channel used in every call is _real_divis - 2, so zone 2 drives channel 0 and zone 3
        /// drives channel 1.
        /// </summary>
        private void IocScenesTask(int _real_divis)
        {
            // Remaining hold time for the current entry, counted in 500 ms ticks.
            int _tmr = 0;
            // Scene data is looked up with the zone number plus 3. For example, zone 2 reads the
            // scene set at 5.
            int _divis = _real_divis + 3;
            int _times = 0;
            byte _trn = 0;
            int _color = 0;
            int _speed = 0;
            int _brist = 0;

            // The list must hold at least six entries, because _times reaches 5 before wrapping.
            List<ScenesData_v2> _svr = IocScenObj.GetScenData(_divis);

            // Without scene data the method logs the zone and returns without sending anything to
            // the LEDs.
            if (_svr == null)
            {
                LogFile.wrLog("[err_441]: ScenesTask(), Get scene data fail, zone = " + _real_divis.ToString());
                return;
            }

            while (true)
            {
                PatternType _mode = (PatternType)_svr[_times].scnMode;
                // scnTime is doubled to get half-second ticks. For example, a scnTime of 3 gives 6
                // ticks of 500 ms, which is about 3 seconds.
                _tmr = _svr[_times].scnTime * 2;
                // A None entry always sends color 0, whatever color is stored.
                _color = (_mode == PatternType.None)? 0 : _svr[_times].scnColor;
                _speed = _svr[_times].scnSpLv;
                _brist = _svr[_times].scnBriLv;

                // Each case first sets the mode and color, then sets speed through a mode-specific
                // table. Most cases then send a brightness level from it86xx_bri_val with code 21.
                // _speed and _brist are used directly as table indexes, so they must stay within
                // the tables' bounds.
                switch (_mode)
                {
                    // None and Permanent both send mode 0 and differ only in color. Both act only
                    // on zones 2 and 3.
                    case PatternType.None: if ((_real_divis == 2) || (_real_divis == 3)) assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, 0, 0); break;

                    case PatternType.Permanent: if ((_real_divis == 2) || (_real_divis == 3)) assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, 0, _color); break;

                    // Breathing sends no brightness value, only mode, color and a speed from the
                    // breathing table.
                    case PatternType.Breathing:
                        assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, (int)_mode, _color);

                        _trn = it86xx_breath_sp_val[_speed];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, (int)_mode, _trn);
                        break;

                    // Flashing acts only on zones 2 and 3 and takes its speed from the breathing
                    // table.
                    case PatternType.Flashing:
                        if ((_real_divis == 2) || (_real_divis == 3))
                        {
                            assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, (int)_mode, _color);

                            _trn = it86xx_breath_sp_val[_speed];
                            assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, (int)_mode, _trn);

                            _trn = it86xx_bri_val[_brist];
                            assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 21, _trn);
                        }
                        break;

                    // ColorShift and Rainbow share one path and use the flash speed table.
                    case PatternType.ColorShift:
                    case PatternType.Rainbow:
                        assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, (int)_mode, _color);

                        _trn = it86xx_flash_sp_val[_speed];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, (int)_mode, _trn);

                        _trn = it86xx_bri_val[_brist];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 21, _trn);
                        break;

                    case PatternType.Pulsing:
                        // Pulsing sends the fixed code 20 instead of the enum value, for both mode
                        // and speed.
                        assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, 20, _color);

                        _trn = it86xx_dwave_sp_val[_speed];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 20, _trn);

                        _trn = it86xx_bri_val[_brist];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 21, _trn);
                        break;

                    case PatternType.DWColorShift:
                        // The DW cases and Cyclone each pass a fixed code from 13 to 19 and use
                        // the digital speed table.
                        assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, 13, _color);

                        _trn = it86xx_digital_sp_val[_speed];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 13, _trn);

                        _trn = it86xx_bri_val[_brist];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 21, _trn);
                        break;

                    case PatternType.DWFlash:
                        assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, 14, _color);

                        _trn = it86xx_digital_sp_val[_speed];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 14, _trn);

                        _trn = it86xx_bri_val[_brist];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 21, _trn);
                        break;

                    case PatternType.DWMarquee:
                        assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, 15, _color);

                        _trn = it86xx_digital_sp_val[_speed];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 15, _trn);

                        _trn = it86xx_bri_val[_brist];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 21, _trn);
                        break;
                    case PatternType.DWMeteor:
                        assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, 16, _color);

                        _trn = it86xx_digital_sp_val[_speed];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 16, _trn);

                        _trn = it86xx_bri_val[_brist];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 21, _trn);
                        break;

                    case PatternType.Cyclone:
                        assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, 17, _color);

                        _trn = it86xx_digital_sp_val[_speed];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 17, _trn);

                        _trn = it86xx_bri_val[_brist];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 21, _trn);
                        break;

                    case PatternType.DWRunway:
                        assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, 18, _color);

                        _trn = it86xx_digital_sp_val[_speed];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 18, _trn);

                        _trn = it86xx_bri_val[_brist];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 21, _trn);
                        break;

                    case PatternType.DWGradient:
                        assLedIoControl.Set_IT86xx_LedMode_ARGB(_real_divis - 2, 19, _color);

                        // Gradient is the only code-based case that takes its speed from the
                        // colorshift table.
                        _trn = it86xx_colorshift_sp_val[_speed];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 19, _trn);

                        _trn = it86xx_bri_val[_brist];
                        assLedIoControl.Set_IT86xx_LedSpeedBrightness_ARGB(_real_divis - 2, 21, _trn);
                        break;

                    // Unlisted modes change nothing on the hardware, but the entry's time is still
                    // waited out.
                    default: break; //do nothing
                }

                // An entry with zero time skips this loop and is replaced at once by the next
                // entry.
                while (_tmr > 0)
                {
                    if (cts3.Token.IsCancellationRequested)
                    {
                        LogFile.wrLog(string.Format("<<<<<<<<<< [msg_874]: ScenesTask for Divison_{0} break >>>>>>>>>>", _real_divis));
                        break;
                    }

                    // The predicate is never true, so each call simply waits the full 500 ms.
                    SpinWait.SpinUntil(() => false, 500);
                    _tmr--;
                }

                // _tmr is left above zero only when cancellation broke the wait loop, so that case
                // ends the playlist.
                if (_tmr > 0)
                    break;

                // The index cycles 0 through 5. For example, when _times is 5 the next entry read
                // is 0.
                if (_times >= 5) //5, 3 times data
                    _times = 0;
                else
                    _times++;
            }

            // This line is reached only after cancellation, following the break-message log.
            LogFile.wrLog(string.Format("<<<<<<<<<< [msg_832]: ScenesTask for Divison_{0} finished >>>>>>>>>>", _real_divis));
        }
    }

}
