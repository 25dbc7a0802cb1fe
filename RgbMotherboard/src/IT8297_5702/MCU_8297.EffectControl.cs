/*
 * Sends lighting settings to an LED controller over HID feature reports, for fixed-colour zones,
 * digital strips and calibration. Most setters change the shared setting_data structure or the
 * scratch setting_buf, send it with InvkGHidApi.WriteDataToDevice or write_to_mcu, and then call
 * Apply, which makes pending settings take effect. SetLedEffectEx, Run_Random and
 * CalibrateShowColor first switch off software strip control and clear the bSetDigitalMode flags.
 * Apply restarts effect threads only for strips whose flag is still set, and starts scene tasks
 * when zones are queued. The UInt32 methods return 0 on success and ERROR_INVALID_OPERATION when
 * disconnected, given bad input or when a write fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;


using System.Drawing;

using RgbCommon;

namespace RgbMotherboard.IT8297_5702
{
    partial class MCU_8297
    {
        /// <summary>
        /// Builds a fresh static effect for the zones in action_zone. Only LMode_8297.On is
        /// accepted; any other mode returns ERROR_INVALID_OPERATION after the running wave thread
        /// and software strip control have already been stopped. An iColor or Brightness_Lv of -1
        /// leaves that field at its newly constructed value. The structure is sent with
        /// write_to_mcu, and with bApplyNow the result of Apply(1) replaces the write result.
        /// </summary>
        public UInt32 SetLedEffectEx(RgbCommon.LMode_8297 mode, Int32 iColor, Int32 speed_Lv, Int32 Brightness_Lv,
            UInt32 action_zone, Boolean bApplyNow = false)
        {
            UInt32 ret = 0;

            if (uConnected == ERROR_INVALID_OPERATION)
                return ERROR_INVALID_OPERATION;

            // Replacing the structure discards every field of the previous effect, so any field
            // not assigned below keeps the default of a new DataFormat_8297.
            setting_data = new DataFormat_8297();

            lock (lockObj3)
            {
                // The wave-mode thread is stopped and dropped inside lockObj3 before the new
                // static setting is written.
                if (SWaveMode1Thd != null && SWaveMode1Thd.IsAlive)
                {
                    SWaveMode1Thd.Abort();
                    SWaveMode1Thd = null;
                }

                // Clearing these five flags stops Apply from restarting a software strip effect on
                // top of the static mode sent here.
                Enable_DLedStripCtrl(31, false);

                bSetDigitalMode_0 = false;
                bSetDigitalMode_1 = false;
                bSetDigitalMode_2 = false;
                bSetDigitalMode_3 = false;
                bSetDigitalMode_4 = false;

                setting_data.Zone_Sel0 = action_zone;
                // sp_level is shared state that SetSpeed also writes. It is stored here even
                // though On mode sets no timing from it.
                sp_level = Valid_Speed(speed_Lv);

                if (mode == LMode_8297.On)
                {
                    setting_data.Mode_Sel = (byte)mode;
                    setting_data.wTime_base0 = 0;
                    if (Brightness_Lv != -1)
                    {
                        // The level is validated and then capped at 8, so at most LedBrightness[8]
                        // is used here (for example 9 becomes 8), whereas SetBrightness accepts 9.
                        Brightness_Lv = IsValid_Brightness(Brightness_Lv);
                        if (Brightness_Lv > 8)
                            Brightness_Lv = 8;
                        setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                    }
                }
                else
                {
                    return ERROR_INVALID_OPERATION;
                }

                if (iColor != -1)
                {
                    // Masking keeps only the low 24 RGB bits, so 0xFF123456 becomes 0x123456.
                    setting_data.dwColor0 = ((UInt32)iColor) & 0xFFFFFF;
                }

                ret = write_to_mcu(-1);
                if (bApplyNow)
                {
                    ret = Apply(1);
                }
            }

            return ret;
        }

        /// <summary>
        /// Changes only the brightness of the current setting_data and keeps its mode and colour.
        /// Levels 0 to 9 index LedBrightness, and anything else is rejected before any write. The
        /// write_to_mcu result is ignored, and the returned value is Apply(-1)'s, which applies all
        /// zones.
        /// </summary>
        public UInt32 SetBrightness(Int32 _Lv)
        {
            if (uConnected == ERROR_INVALID_OPERATION)
                return ERROR_INVALID_OPERATION;

            if (_Lv < 0 || _Lv > 9)
                return ERROR_INVALID_OPERATION;

            setting_data.MaxBrightness = LedBrightness[_Lv];
            write_to_mcu(-1);

            return Apply(-1);
        }

        /// <summary>
        /// Speed can only be changed while the current mode is Breathing. The three time bases are
        /// taken from row sp_level of PluseTiming and cast to byte. For any other mode sp_level is
        /// still updated, but nothing is sent and ERROR_INVALID_OPERATION is returned.
        /// </summary>
        public UInt32 SetSpeed(Int32 _Lv)
        {
            if (uConnected == ERROR_INVALID_OPERATION)
                return ERROR_INVALID_OPERATION;

            sp_level = Valid_Speed(_Lv);
            // Mode_Sel here is whatever the last setter left in the shared setting_data. After
            // SetLedEffectEx that is always On, so this branch returns an error.
            if (setting_data.Mode_Sel == (byte)LMode_8297.Breathing)
            {
                setting_data.wTime_base0 = (byte)PluseTiming[sp_level, 0];
                setting_data.wTime_base1 = (byte)PluseTiming[sp_level, 1];
                setting_data.wTime_base2 = (byte)PluseTiming[sp_level, 2];
            }
            else
            {
                return ERROR_INVALID_OPERATION;
            }

            write_to_mcu(-1);
            return Apply(-1);
        }


        // 20210119
        public UInt32 Beat_Enable(bool bEnable)
        {
            // Sends a single report with byte 2 set to 1 to enable or 0 to disable, and does not
            // call Apply. setting_buf is cleared first so that bytes from an earlier, longer
            // command are not sent. Success means WriteDataToDevice returned exactly 1.
            UInt32 ret = 0;

            if (uConnected == ERROR_INVALID_OPERATION)
                return ERROR_INVALID_OPERATION;

            Array.Clear(setting_buf, 0, setting_buf.Length);
            setting_buf[0] = 0xCC;
            setting_buf[1] = 0x31;
            if (bEnable)
                setting_buf[2] = 0x01;
            else
                setting_buf[2] = 0x00;


            if (InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, setting_buf, (Byte)uFeatureLength)
                != 1)
                ret = ERROR_INVALID_OPERATION;

            return ret;
        }

        /// <summary>
        /// Sends the Apply report. An iApplyBit of -1 selects all bits: byte 2 becomes 0xFF, and on
        /// IT8297 or later controllers byte 3 becomes 0x07. Any other value is split into a low and
        /// a high byte. For example 0x0102 gives buf[2]=0x02 and, on IT8297 or later only,
        /// buf[3]=0x01. The `&gt;=` test relies on the order of the LED_CTRL_BY enum.
        /// </summary>
        public UInt32 Apply(int iApplyBit)
        {
            byte[] buf = new byte[64];

            if (uConnected == ERROR_INVALID_OPERATION)
                return ERROR_INVALID_OPERATION;

            buf[0] = m_reportId;
            buf[1] = 0x28;  //Apply
            if (iApplyBit == -1)
            {
                buf[2] = 0xFF;
                if (LedCtrlBy >= LED_CTRL_BY.IT8297)
                {
                    buf[3] = 0x07;
                }
            }
            else
            {
                buf[2] = (byte)(iApplyBit);
                if (LedCtrlBy >= LED_CTRL_BY.IT8297)
                {
                    buf[3] = (byte)(iApplyBit >> 8);
                }
            }
            int ret = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, buf, (Byte)uFeatureLength);

            // After the write, each strip whose bSetDigitalMode flag is still set gets its
            // software effect restarted from the mode and speed saved in its paramStrip field.
            if (bSetDigitalMode_0)
            {
                Start_DLED_Effect(paramStrip0.ledstrip, paramStrip0.mode, paramStrip0.speed);
            }

            if (bSetDigitalMode_1)
            {
                Start_DLED_Effect(paramStrip1.ledstrip, paramStrip1.mode, paramStrip1.speed);
            }

            if (bSetDigitalMode_2)
            {
                Start_DLED_Effect(paramStrip2.ledstrip, paramStrip2.mode, paramStrip2.speed);
            }

            if (bSetDigitalMode_3)
            {
                Start_DLED_Effect(paramStrip3.ledstrip, paramStrip3.mode, paramStrip3.speed);
            }

            if (bSetDigitalMode_4)
            {
                Start_DLED_Effect(paramStrip4.ledstrip, paramStrip4.mode, paramStrip4.speed);
            }

            // SpinUntil with a predicate that is always false simply waits the full 50 ms before
            // scene tasks start. The wait and start happen only when no scene is running and at
            // least one zone is queued.
            if (!bSceneRunning && lstRunScnZones.Count > 0)
            {
                SpinWait.SpinUntil(() => false, 50);
                StartSceneTasks();

                LogFile.wrLog("[msg_116]: MCU_8297.StartSceneTasks() is called.");
            }

            // The HID write result is checked only after the strip and scene restarts, so those
            // restarts run even when the write failed. A return of 0 from the write counts as
            // failure.
            if (ret == 0)
                return ERROR_INVALID_OPERATION;
            else
                return 0;
        }

        /// <summary>
        /// Turns all LEDs off through TurnOffLed(-1) before a random-colour sequence.
        /// </summary>
        public void InitRandom()
        {
            TurnOffLed(-1);
        }

        // 20210316, Let Motherboard Directly Control the Digital Strip.
        public int init_dstrip_direct_control(int _selectStrip, int _max_led_count)
        {
            // Prepares direct control of one digital strip, returning 1 on success and 0 on
            // failure, which is the opposite convention from the UInt32 methods. The signature
            // passed to Initial depends on the controller type, and an unlisted controller returns
            // 0. _selectStrip 1 uses dcStrip0 and 2 uses dcStrip1. On a non-BX chip, 2 changes
            // nothing but still returns 1.
            int ret = 1;
            UInt16 signature = 0x5702;

            switch (LedCtrlBy)
            {
                case LED_CTRL_BY.MixType1:
                case LED_CTRL_BY.IT82950:
                    signature = 0x8950;
                    break;
                case LED_CTRL_BY.IT5711:
                    signature = 0x5711;
                    break;
                case LED_CTRL_BY.IT5702:
                case LED_CTRL_BY.IT5701:
                    // This signature is the hex literal 0x5702, like the hex literals in the
                    // other cases.
                    signature = 0x5702;
                    break;
                case LED_CTRL_BY.IT8297:
                case LED_CTRL_BY.IT8297BX:
                    signature = 0x8297;
                    break;
                default:
                    return 0;
            }

            switch (_selectStrip)
            {
                case 1:
                    // The strip's frame thread is stopped and its flag cleared before Initial.
                    // Without this, the software effect and Apply's restart logic would keep
                    // driving a strip that direct control now owns.
                    StopFrameThread(1);
                    bSetDigitalMode_0 = false;
                    clear_dstrip_for_dc(1);
                    dcStrip0.Initial((byte)devHandle, signature, _max_led_count);
                    break;

                case 2:
                    if (chip_ver == ChipVer.BX)
                    {
                        StopFrameThread(2);
                        bSetDigitalMode_1 = false;
                        clear_dstrip_for_dc(2);
                        dcStrip1.Initial((byte)devHandle, signature, _max_led_count);
                    }
                    break;

                default:
                    return 0;
            }

            return ret;
        }

        public void dstrip_direct_control_start(int _selectStrip)
        {
            // _selectStrip is a bit mask here: bit 0 turns on output for dcStrip0 and bit 1 for
            // dcStrip1, the latter only on a BX chip. For example, 3 starts both on BX and only
            // the first elsewhere.
            if ((_selectStrip & 1) != 0)
            {
                dcStrip0.OutputLED(true);
            }
            if ((_selectStrip & 2) != 0)
            {
                if (chip_ver == ChipVer.BX)
                    dcStrip1.OutputLED(true);
            }
        }

        public void dstrip_direct_control_end(SEL_DSTRIP _selectStrip)
        {
            // Each selected SEL_DSTRIP flag turns that strip's direct output off and calls
            // SetDLedOutputCount1, with a count only in that strip's position and -1 in every
            // other position.
            if ((_selectStrip & SEL_DSTRIP.S1) != 0)
            {
                dcStrip0.OutputLED(false);
                SetDLedOutputCount1(0, -1, -1, -1, -1);
            }
            if ((_selectStrip & SEL_DSTRIP.S2) != 0)
            {
                dcStrip1.OutputLED(false);

                // The second strip's count is 2 rather than 0 when AllOnBoard_DLED_MB() is true.
                if (AllOnBoard_DLED_MB())
                    SetDLedOutputCount1(-1, 2, -1, -1, -1);
                else
                    SetDLedOutputCount1(-1, 0, -1, -1, -1);
            }
            // Strips S3 to S5 exist only on IT8297 or later controllers. On older ones their flags
            // are ignored.
            if (LedCtrlBy >= LED_CTRL_BY.IT8297)
            {
                if ((_selectStrip & SEL_DSTRIP.S3) != 0)
                {
                    dcStrip2.OutputLED(false);
                    SetDLedOutputCount1(-1, -1, 0, -1, -1);
                }
                if ((_selectStrip & SEL_DSTRIP.S4) != 0)
                {
                    dcStrip3.OutputLED(false);
                    SetDLedOutputCount1(-1, -1, -1, 0, -1);
                }
                if ((_selectStrip & SEL_DSTRIP.S5) != 0)
                {
                    dcStrip4.OutputLED(false);
                    SetDLedOutputCount1(-1, -1, -1, -1, 0);
                }
            }
        }

        public void update_ddc_buffer(int _selectStrip, byte[] dArray)
        {
            // Uses the same bit mask as dstrip_direct_control_start, so a value of 3 hands the
            // same dArray to both strip buffers.
            if ((_selectStrip & 1) != 0)
            {
                dcStrip0.update_buffer(dArray);
            }
            if ((_selectStrip & 2) != 0)
            {
                dcStrip1.update_buffer(dArray);
            }
        }

        public UInt32 Run_Random(int iDivs, Color _c)
        {
            // Lights one division in colour for about 100 ms and then turns it off. iDivs must be
            // 0 to 7. All eight zones are written, with black for every zone except iDivs, and
            // then applied. After a 100 ms wait that zone alone is rewritten as black and applied
            // again. Write results are ignored, so the method returns 0 once its checks pass.
            UInt32 ret = 0;
            DataFormat_8297 sdata;
            sdata = new DataFormat_8297();
            int len = Marshal.SizeOf(typeof(DataFormat_8297));
            byte[] arr = new byte[len];
            IntPtr buffer = Marshal.AllocHGlobal(len);

            if (uConnected == ERROR_INVALID_OPERATION ||
                iDivs < 0 || iDivs > 7)
            {
                // The unmanaged buffer is already allocated at this point, so it must be freed on
                // the early return as well.
                Marshal.FreeHGlobal(buffer);
                return ERROR_INVALID_OPERATION;
            }

            Enable_DLedStripCtrl(31, false);

            bSetDigitalMode_0 = false;
            bSetDigitalMode_1 = false;
            bSetDigitalMode_2 = false;
            bSetDigitalMode_3 = false;
            bSetDigitalMode_4 = false;

            for (int i = 0; i < 8; i++)
            {
                // Zone_Sel0 is a one-bit mask: zone 3 gives 2^3 = 8.
                sdata.Zone_Sel0 = (uint)(Math.Pow(2, i));
                sdata.Mode_Sel = (byte)LMode_8297.On;
                sdata.MaxBrightness = 100;

                if (i == iDivs)
                {
                    // No mask is applied here, so ToArgb's alpha byte stays in the top 8 bits.
                    // Opaque red, for example, gives 0xFFFF0000.
                    sdata.dwColor0 = (UInt32)_c.ToArgb();
                }
                else
                {
                    sdata.dwColor0 = 0;
                }

                // The structure is marshalled to unmanaged memory and copied into a byte array.
                // Those bytes follow the two header bytes in setting_buf.
                Marshal.StructureToPtr(sdata, buffer, true);
                Marshal.Copy(buffer, arr, 0, len);

                Array.Clear(setting_buf, 0, setting_buf.Length);
                setting_buf[0] = 0xCC;
                // Each zone has its own report id, GROUP_LED_COUT plus the zone index.
                setting_buf[1] = (byte)(GROUP_LED_COUT + i);
                Array.Copy(arr, 0, setting_buf, 2, arr.Length);

                InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, setting_buf, (byte)uFeatureLength);
            }

            Apply(-1);
            SpinWait.SpinUntil(() => false, 100);


            // sdata still holds Mode_Sel On and MaxBrightness 100 from the loop, so only the zone
            // mask and colour need changing to blank the lit zone.
            sdata.Zone_Sel0 = (uint)(Math.Pow(2, iDivs));
            sdata.dwColor0 = 0;
            Marshal.StructureToPtr(sdata, buffer, true);
            Marshal.Copy(buffer, arr, 0, len);

            Array.Clear(setting_buf, 0, setting_buf.Length);
            setting_buf[0] = 0xCC;
            setting_buf[1] = (byte)(GROUP_LED_COUT + iDivs);
            Array.Copy(arr, 0, setting_buf, 2, arr.Length);

            InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, setting_buf, (byte)uFeatureLength);

            Apply(-1);

            SpinWait.SpinUntil(() => false, 10);

            Marshal.FreeHGlobal(buffer);

            return ret;
        }

        /// <summary>
        /// Shows a calibration colour on the division stored by SetCalibrationDivis, and turns
        /// every other zone black at brightness 0xFF. calibr_divis must be 0 to 9. With only 8
        /// zones, a value of 8 or 9 matches no zone and all zones end up black. The returned status
        /// comes from the last zone write only, because rdrct is overwritten on each pass.
        /// </summary>
        public UInt32 CalibrateShowColor(Color _c)
        {
            DataFormat_8297 sdata;
            sdata = new DataFormat_8297();
            int len = Marshal.SizeOf(typeof(DataFormat_8297));
            byte[] arr = new byte[len];
            IntPtr buffer = Marshal.AllocHGlobal(len);
            int rdrct = 0;
            int iNo = 8;
            int ctrlDivis = calibr_divis;

            if (uConnected == ERROR_INVALID_OPERATION ||
                calibr_divis < 0 || calibr_divis > 9)
            {
                Marshal.FreeHGlobal(buffer);
                return ERROR_INVALID_OPERATION;
            }

            // IT5711 has 11 zones. On MixType1, division 5 is shown on zone 2 and every other
            // division on zone 3.
            if (LedCtrlBy == LED_CTRL_BY.IT5711)
            {
                iNo = 11;
            }
            else if (LedCtrlBy == LED_CTRL_BY.MixType1)     // 2021.7.1 added
            {
                if (calibr_divis == 5)
                    ctrlDivis = 2;
                else
                    ctrlDivis = 3;
            }
            Enable_DLedStripCtrl(31, false);

            bSetDigitalMode_0 = false;
            bSetDigitalMode_1 = false;
            bSetDigitalMode_2 = false;
            bSetDigitalMode_3 = false;
            bSetDigitalMode_4 = false;

            for (int i = 0; i < iNo; i++)
            {
                sdata.Zone_Sel0 = (uint)(Math.Pow(2, i));
                sdata.Mode_Sel = (byte)LMode_8297.On;
                sdata.MaxBrightness = 0xFF;

                if (i == ctrlDivis)
                {
                    // Only the 24 RGB bits are kept, unlike Run_Random, which keeps the alpha
                    // byte.
                    sdata.dwColor0 = (UInt32)(_c.ToArgb() & 0xFFFFFF);
                }
                else
                {
                    sdata.dwColor0 = 0;
                }

                Marshal.StructureToPtr(sdata, buffer, true);
                Marshal.Copy(buffer, arr, 0, len);

                Array.Clear(setting_buf, 0, setting_buf.Length);
                setting_buf[0] = 0xCC;

                if (i < 8)
                {
                    setting_buf[1] = (byte)(GROUP_LED_COUT + i);
                }
                else
                {
                    // IT5711 Extra zones 8, 9 & 10
                    setting_buf[1] = (byte)(0x90 + i - 8);
                }
                    
                Array.Copy(arr, 0, setting_buf, 2, arr.Length);

                rdrct = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, setting_buf, (byte)uFeatureLength);
            }

            Apply(-1);
            SpinWait.SpinUntil(() => false, 100);

            Marshal.FreeHGlobal(buffer);

            if (rdrct != 1)
                return ERROR_INVALID_OPERATION;

            return 0;
        }


        /// <summary>
        /// Sets the effect of a division.
        /// </summary>
        /// <param name="_special_case">
        /// 1: Division 3 is always set to RGB, except when it is turned off.
        /// 2: Division 0 is always set to RGB, except when it is turned off.
        /// </param>
        // 20210217
        public UInt32 AdvancedSetMode(int iDivision, RgbCommon.LMode_8297 mode, UInt32[] _color, int _spLv2, int _briLv2, int _special_case = 0)
        {
            // Sets a division's effect through SetLedEffect without applying it. If the value read
            // through GetRegVal for "TestSpeed" converts to nonzero, speed values are reloaded
            // with LoadSpeedValFromXml. A conversion failure is logged and treated as 0.
            string tt = "";
            Object tVal = new Object();

            GetRegVal("TestSpeed", ref tVal);
            int iVal = 0;
            try
            {
                iVal = Convert.ToInt32(tVal);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex625]: AdvancedSetMode(), " + ex.Message);
            }

            if (iVal != 0)
                LoadSpeedValFromXml();

            // Three-colour mode copies _color[0..2] into the shared tri_color_data, so the
            // caller's array must hold at least three entries in that mode.
            if (mode == LMode_8297.Extra_3_Color_Mode)
            {
                for (int i = 0; i < 3; i++)
                {
                    tri_color_data[i] = _color[i];
                }
            }

            tt = String.Format("Mode = {0}, Color={1}, spLv={2}, briLv={3}, iDivi = {4}",
                mode.ToString(), _color[0].ToString("X8"), _spLv2.ToString(), _briLv2.ToString(), iDivision.ToString());
            LogFile.wrLog("[msg_861]: AdvancedSetMode(), " + tt);

            // The special cases overwrite _color[0] in the caller's array with white for the named
            // division, unless the request is mode On with colour 0, which means off.
            switch (_special_case)
            {
                case 1:
                    if (iDivision == 3)
                    {
                        if (mode != LMode_8297.On || _color[0] != 0)
                            _color[0] = 0xFFFFFF;
                    }
                    break;
                case 2:
                    if (iDivision == 0)
                    {
                        if (mode != LMode_8297.On || _color[0] != 0)
                            _color[0] = 0xFFFFFF;
                    }
                    break;
            }

            // The UInt32 colour is cast to int, and the new color is checked against the -1
            // sentinel by SetLedEffect.
            return SetLedEffect(mode, (int)_color[0], _spLv2, _briLv2, iDivision, false);
        }

        public UInt32 AdvSetMode2(int iDivision, RgbCommon.LMode_8297 mode, UInt32 uColor, bool _bApply)
        {
            // A shorter form of AdvancedSetMode that passes a fixed speed level of 0 and
            // brightness level of 8, and lets the caller choose whether to apply. In three-colour
            // mode all three tri_color_data entries get the same colour.
            Object tVal = new Object();

            GetRegVal("TestSpeed", ref tVal);
            int iVal = 0;
            try
            {
                iVal = Convert.ToInt32(tVal);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex625]: AdvancedSetMode(), " + ex.Message);
            }

            if (iVal != 0)
                LoadSpeedValFromXml();

            if (mode == LMode_8297.Extra_3_Color_Mode)
            {
                for (int i = 0; i < 3; i++)
                {
                    tri_color_data[i] = uColor;
                }
            }

            return SetLedEffect(mode, (int)uColor, 0, 8, iDivision, _bApply);
        }

        //20210218
        public UInt32 Start_DLED_Effect(LED_Strip _strip, RgbCommon.LMode_8297 _mode, Int32 _Speed)
        {
            // Starts a software-driven effect on one digital strip, but only for the modes listed.
            // Any other mode returns ERROR_INVALID_OPERATION. For each strip, the existing show
            // and update threads are aborted, then after a 50 ms wait two new background threads
            // are started with one shared ModeParam. A strip value outside Strip_0 to Strip_4
            // starts nothing and still returns 0.
            switch (_mode)
            {
                case LMode_8297.TK2:
                case LMode_8297.TK3:
                case LMode_8297.Breathing_2:
                case LMode_8297.Yeelight:
                case LMode_8297.RGB_Tunnel_Vision:
                case LMode_8297.Gaming:

                case LMode_8297.Fireball:
                case LMode_8297.Wave:
                case LMode_8297.Plasma_Ball:
                case LMode_8297.Tunneling_Bicolor_Y:
                case LMode_8297.Tunneling_Bicolor_P:
                case LMode_8297.Extra_3_Color_Mode:
                    switch (_strip)
                    {
                        case LED_Strip.Strip_0:
                            if (DStrip0_ShowFrameThd != null && DStrip0_ShowFrameThd.IsAlive)
                            {
                                DStrip0_ShowFrameThd.Abort();
                                DStrip0_ShowFrameThd = null;
                            }
                            if (DStrip0_UpdateFrameThd != null && DStrip0_UpdateFrameThd.IsAlive)
                            {
                                DStrip0_UpdateFrameThd.Abort();
                                DStrip0_UpdateFrameThd = null;
                            }

                            SpinWait.SpinUntil(() => false, 50);

                            // IsBackground is set so these threads do not keep the process alive
                            // when it exits.
                            DStrip0_ShowFrameThd = new Thread(show_frame_thread0);
                            DStrip0_ShowFrameThd.IsBackground = true;
                            DStrip0_UpdateFrameThd = new Thread(udpate_frame_thread0);
                            DStrip0_UpdateFrameThd.IsBackground = true;

                            ModeParam param = new ModeParam(_strip, _mode, _Speed);
                            DStrip0_ShowFrameThd.Start(param);
                            DStrip0_UpdateFrameThd.Start(param);
                            break;
                        case LED_Strip.Strip_1:
                            if (DStrip1_ShowFrameThd != null && DStrip1_ShowFrameThd.IsAlive)
                            {
                                DStrip1_ShowFrameThd.Abort();
                                DStrip1_ShowFrameThd = null;
                            }
                            if (DStrip1_UpdateFrameThd != null && DStrip1_UpdateFrameThd.IsAlive)
                            {
                                DStrip1_UpdateFrameThd.Abort();
                                DStrip1_UpdateFrameThd = null;
                            }

                            SpinWait.SpinUntil(() => false, 50);

                            DStrip1_ShowFrameThd = new Thread(show_frame_thread1);
                            DStrip1_ShowFrameThd.IsBackground = true;
                            DStrip1_UpdateFrameThd = new Thread(udpate_frame_thread1);
                            DStrip1_UpdateFrameThd.IsBackground = true;

                            ModeParam param1 = new ModeParam(_strip, _mode, _Speed);
                            DStrip1_ShowFrameThd.Start(param1);
                            DStrip1_UpdateFrameThd.Start(param1);
                            break;
                        case LED_Strip.Strip_2:
                            if (DStrip2_ShowFrameThd != null && DStrip2_ShowFrameThd.IsAlive)
                            {
                                DStrip2_ShowFrameThd.Abort();
                                DStrip2_ShowFrameThd = null;
                            }
                            if (DStrip2_UpdateFrameThd != null && DStrip2_UpdateFrameThd.IsAlive)
                            {
                                DStrip2_UpdateFrameThd.Abort();
                                DStrip2_UpdateFrameThd = null;
                            }

                            SpinWait.SpinUntil(() => false, 50);

                            DStrip2_ShowFrameThd = new Thread(show_frame_thread2);
                            DStrip2_ShowFrameThd.IsBackground = true;
                            DStrip2_UpdateFrameThd = new Thread(udpate_frame_thread2);
                            DStrip2_UpdateFrameThd.IsBackground = true;

                            ModeParam param2 = new ModeParam(_strip, _mode, _Speed);
                            DStrip2_ShowFrameThd.Start(param2);
                            DStrip2_UpdateFrameThd.Start(param2);
                            break;
                        case LED_Strip.Strip_3:
                            if (DStrip3_ShowFrameThd != null && DStrip3_ShowFrameThd.IsAlive)
                            {
                                DStrip3_ShowFrameThd.Abort();
                                DStrip3_ShowFrameThd = null;
                            }
                            if (DStrip3_UpdateFrameThd != null && DStrip3_UpdateFrameThd.IsAlive)
                            {
                                DStrip3_UpdateFrameThd.Abort();
                                DStrip3_UpdateFrameThd = null;
                            }

                            SpinWait.SpinUntil(() => false, 50);

                            DStrip3_ShowFrameThd = new Thread(show_frame_thread3);
                            DStrip3_ShowFrameThd.IsBackground = true;
                            DStrip3_UpdateFrameThd = new Thread(udpate_frame_thread3);
                            DStrip3_UpdateFrameThd.IsBackground = true;

                            ModeParam param3 = new ModeParam(_strip, _mode, _Speed);
                            DStrip3_ShowFrameThd.Start(param3);
                            DStrip3_UpdateFrameThd.Start(param3);
                            break;
                        case LED_Strip.Strip_4:
                            if (DStrip4_ShowFrameThd != null && DStrip4_ShowFrameThd.IsAlive)
                            {
                                DStrip4_ShowFrameThd.Abort();
                                DStrip4_ShowFrameThd = null;
                            }
                            if (DStrip4_UpdateFrameThd != null && DStrip4_UpdateFrameThd.IsAlive)
                            {
                                DStrip4_UpdateFrameThd.Abort();
                                DStrip4_UpdateFrameThd = null;
                            }

                            SpinWait.SpinUntil(() => false, 50);

                            DStrip4_ShowFrameThd = new Thread(show_frame_thread4);
                            DStrip4_ShowFrameThd.IsBackground = true;
                            DStrip4_UpdateFrameThd = new Thread(udpate_frame_thread4);
                            DStrip4_UpdateFrameThd.IsBackground = true;

                            ModeParam param4 = new ModeParam(_strip, _mode, _Speed);
                            DStrip4_ShowFrameThd.Start(param4);
                            DStrip4_UpdateFrameThd.Start(param4);
                            break;
                    }
                    break;
                default:
                    return ERROR_INVALID_OPERATION;
            }

            return 0;
        }

        public UInt32 SetStripPinDefine(Int32 iFunc)
        {
            // Writes the pin definition block cal_strip to the device in report 0x33, after a
            // 2-byte header, and then refreshes the per-strip correction values from it. On
            // MixType1 and IT82950, divisions 2 and 3 are remapped to 5 and 6, the same way
            // UpdateCorrectionValue does.
            Byte[] message = new Byte[64];
            int ret = 0;
            byte[] pin_def = { 0x00, 0x01, 0x02, 0x00 };
            int offSet;
            int ctrlDivis = calibr_divis;

            message[0] = m_reportId;
            message[1] = 0x33;

            if (LedCtrlBy == LED_CTRL_BY.MixType1 || LedCtrlBy == LED_CTRL_BY.IT82950)
            {
                switch (calibr_divis)
                {
                    case 2:
                        ctrlDivis = 5;
                        break;
                    case 3:
                        ctrlDivis = 6;
                        break;
                    default:
                        break;
                }
            }

            // With iFunc 0, the pattern {0,1,2,0} is written into the 4-byte slot for the selected
            // division. Division 6, for example, fills bytes 4 to 7. Divisions without a slot,
            // such as 0 and 2 when not remapped, return an error without sending anything. Any
            // other iFunc sends cal_strip unchanged.
            if (iFunc == 0)
            {
                switch (ctrlDivis)
                {
                    case 1:         // RGBW
                        offSet = 12;
                        break;
                    case 3:         // RGBW
                        offSet = 16;
                        break;
                    case 4:         // RGBW
                        offSet = 8;
                        break;
                    case 5:         // Data Strip 0
                        offSet = 0;
                        break;
                    case 6:         // Data Strip 1
                        offSet = 4;
                        break;
                    case 7:         // Data Strip 2
                        offSet = 20;
                        break;
                    case 8:         // Data Strip
                        offSet = 24;
                        break;
                    case 9:         // Data Strip
                        offSet = 28;
                        break;
                    default:
                        return ERROR_INVALID_OPERATION;
                }

                Array.Copy(pin_def, 0, cal_strip, offSet, pin_def.Length);
                Array.Copy(pin_def, 0, cal_strip_default, offSet, pin_def.Length);
            }

            // cal_strip_default is overwritten with the whole current cal_strip, so it ends up
            // matching what was sent.
            Array.Copy(cal_strip, cal_strip_default, cal_strip.Length);
            Array.Copy(cal_strip, 0, message, 2, cal_strip.Length);

            ret = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, message, (Byte)uFeatureLength);

            // Correction values are refreshed even when the write fails, and the write result is
            // checked afterwards.
            UpdateCorrectionValue();

            if (ret != 1)
                return ERROR_INVALID_OPERATION;

            return 0;
        }

        // 2021.7.16
        public void SetCalibrationDivis(int _divis)
        {
            // Stores the division used by CalibrateShowColor, SetStripPinDefine and
            // UpdateCorrectionValue. No range check is done here; CalibrateShowColor rejects
            // values outside 0 to 9.
            calibr_divis = _divis;
        }

        /// <summary>
        /// Let MB send correct timing pulse to control Argb20_1 and Argb20_2
        /// </summary>
        /// <param name="strip"></param>
        // 20211011, let getting through this SetArgb20AdvEff() need mask input strip idx.
        public void SetArgb20AdvEff(LED_Strip strip)
        {
            // Restarts the Argb20 effect on one strip. The strip's object is stopped first, then
            // hardware strip control is enabled for the matching output (Strip_0 to OUT1, up to
            // Strip_4 to OUT5), and then the effect starts with bRunGen1v2 cleared. Any other
            // strip value does nothing.
            switch (strip)
            {
                case LED_Strip.Strip_0:
                    argb20Obj0.stop_tasks();
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT1, true);

                    argb20Obj0.bRunGen1v2 = false;

                    argb20Obj0.StartAdvEffect();

                    LogFile.wrLog("[msg_336]: argb20Obj0.StartAdvEffect() is called.");

                    break;
                case LED_Strip.Strip_1:
                    argb20Obj1.stop_tasks();
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT2, true);

                    argb20Obj1.bRunGen1v2 = false;

                    argb20Obj1.StartAdvEffect();

                    LogFile.wrLog("[msg_337]: argb20Obj1.StartAdvEffect() is called.");
                    break;
                case LED_Strip.Strip_2:
                    argb20Obj2.stop_tasks();
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT3, true);

                    argb20Obj2.bRunGen1v2 = false;

                    argb20Obj2.StartAdvEffect();

                    LogFile.wrLog("[msg_338]: argb20Obj2.StartAdvEffect() is called.");
                    break;
                case LED_Strip.Strip_3:
                    argb20Obj3.stop_tasks();
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT4, true);

                    argb20Obj3.bRunGen1v2 = false;

                    argb20Obj3.StartAdvEffect();

                    LogFile.wrLog("[msg_339]: argb20Obj3.StartAdvEffect() is called.");
                    break;
                case LED_Strip.Strip_4:
                    argb20Obj4.stop_tasks();
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT5, true);

                    argb20Obj4.bRunGen1v2 = false;

                    argb20Obj4.StartAdvEffect();

                    LogFile.wrLog("[msg_340]: argb20Obj4.StartAdvEffect() is called.");
                    break;
            }
        }

        // Stop Total 5 possible Argb20 object -- 20211009
        public void StopArgb20LedEffTasks(int stop_bit = 0x1F)
        {
            // stop_bit bits 0 to 4 select argb20Obj0 to argb20Obj4. Bits 2 to 4 are honoured only
            // on IT8297 or later, so 0x05 on an older controller stops only argb20Obj0.
            if ((stop_bit & 0x01) != 0)
                argb20Obj0.stop_tasks();
            if ((stop_bit & 0x02) != 0)
                argb20Obj1.stop_tasks();
            if (LedCtrlBy >= LED_CTRL_BY.IT8297)
            {
                if ((stop_bit & 0x04) != 0)
                    argb20Obj2.stop_tasks();
                if ((stop_bit & 0x08) != 0)
                    argb20Obj3.stop_tasks();
                if ((stop_bit & 0x10) != 0)
                    argb20Obj4.stop_tasks();
            }
        }

        /// <summary>
        /// Same sequence as SetArgb20AdvEff, except ChkOutLedLengthForGen1v2 runs before the output
        /// is enabled and bRunGen1v2 is set to true before the effect starts.
        /// </summary>
        public void SetArgb10v2AdvEff(LED_Strip strip)
        {
            switch (strip)
            {
                case LED_Strip.Strip_0:
                    argb20Obj0.stop_tasks();
                    ChkOutLedLengthForGen1v2();
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT1, true);

                    argb20Obj0.bRunGen1v2 = true;

                    argb20Obj0.StartAdvEffect();

                    LogFile.wrLog("[msg_316]: argb20Obj0.SetArgb10v2AdvEff() is called.");
                    break;
                case LED_Strip.Strip_1:
                    argb20Obj1.stop_tasks();
                    ChkOutLedLengthForGen1v2();
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT2, true);

                    argb20Obj1.bRunGen1v2 = true;

                    argb20Obj1.StartAdvEffect();

                    LogFile.wrLog("[msg_317]: argb20Obj1.SetArgb10v2AdvEff() is called.");
                    break;
                case LED_Strip.Strip_2:
                    argb20Obj2.stop_tasks();
                    ChkOutLedLengthForGen1v2();
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT3, true);

                    argb20Obj2.bRunGen1v2 = true;

                    argb20Obj2.StartAdvEffect();

                    LogFile.wrLog("[msg_318]: argb20Obj2.SetArgb10v2AdvEff() is called.");
                    break;
                case LED_Strip.Strip_3:
                    argb20Obj3.stop_tasks();
                    ChkOutLedLengthForGen1v2();
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT4, true);

                    argb20Obj3.bRunGen1v2 = true;

                    argb20Obj3.StartAdvEffect();

                    LogFile.wrLog("[msg_319]: argb20Obj3.SetArgb10v2AdvEff() is called.");
                    break;
                case LED_Strip.Strip_4:
                    argb20Obj4.stop_tasks();
                    ChkOutLedLengthForGen1v2();
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT5, true);

                    argb20Obj4.bRunGen1v2 = true;

                    argb20Obj4.StartAdvEffect();

                    LogFile.wrLog("[msg_340]: argb20Obj4.StartAdvEffect() is called.");
                    break;
            }
        }

        // 2021.6.14, for MB multi-strip cal 
        public void UpdateCorrectionValue()
        {
            // Copies the three correction bytes of the calibrated strip from cal_strip into its
            // Cal_For_DStrip value, reading in B, G, R order. Remapped division 6, for example,
            // reads bytes 4, 5 and 6 into Cal_For_DStrip1; the fourth byte of each slot is not
            // read. The offsets match the slots in SetStripPinDefine. Divisions outside 5 to 9
            // change nothing.
            int iStart = -1;
            int ctrlDivis = calibr_divis;

            if (LedCtrlBy == LED_CTRL_BY.MixType1 || LedCtrlBy == LED_CTRL_BY.IT82950)
            {
                switch (calibr_divis)
                {
                    case 2:
                        ctrlDivis = 5;
                        break;
                    case 3:
                        ctrlDivis = 6;
                        break;
                    default:
                        break;
                }
            }

            switch (ctrlDivis)
            {
                case 5:         // Data Strip 0
                    iStart = 0;
                    Cal_For_DStrip0.B = cal_strip[iStart++];
                    Cal_For_DStrip0.G = cal_strip[iStart++];
                    Cal_For_DStrip0.R = cal_strip[iStart++];
                    break;
                case 6:         // Data Strip 1
                    iStart = 4;
                    Cal_For_DStrip1.B = cal_strip[iStart++];
                    Cal_For_DStrip1.G = cal_strip[iStart++];
                    Cal_For_DStrip1.R = cal_strip[iStart++];
                    break;
                case 7:         // Data Strip 2
                    iStart = 20;
                    Cal_For_DStrip2.B = cal_strip[iStart++];
                    Cal_For_DStrip2.G = cal_strip[iStart++];
                    Cal_For_DStrip2.R = cal_strip[iStart++];
                    break;
                case 8:         // Data Strip
                    iStart = 24;
                    Cal_For_DStrip3.B = cal_strip[iStart++];
                    Cal_For_DStrip3.G = cal_strip[iStart++];
                    Cal_For_DStrip3.R = cal_strip[iStart++];
                    break;
                case 9:         // Data Strip
                    iStart = 28;
                    Cal_For_DStrip4.B = cal_strip[iStart++];
                    Cal_For_DStrip4.G = cal_strip[iStart++];
                    Cal_For_DStrip4.R = cal_strip[iStart++];
                    break;
                default:
                    return;
            }
        }
    }
}
