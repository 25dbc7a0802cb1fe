/*
 * Drives digital LED strips on an HID-attached controller: it converts per-strip count codes to
 * LED counts, packs them into a set-count report, builds calibrated color objects and stores each
 * strip's mode parameters. Each strip has a shared display buffer guarded by its own lock; an
 * update thread writes the next frame into it (tiled wave data or the next scene), and a show
 * thread copies it out about every 25 ms and sends it in 57-byte chunks. Set_Digital_LED_Strip
 * raises the strip's bSetDigitalMode flag and calls StopFrameThread before it stores new effect
 * parameters. The frame threads loop until that flag is false. FlashThread separately pulses a
 * GPIO in timed bursts taken from a speed-level table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using RgbCommon;

#pragma warning disable CA1416
namespace RgbMotherboard.IT8297_5702
{
    internal partial class MCU_8297
    {
        #region	//Get DStrip Max LED count

        /// <summary>
        /// Maps a count code to a maximum LED count: 0→32, 1→64, 2→256, 3→512, 4→1024. Any other
        /// value, negative ones included, falls back to 32, the same as code 0.
        /// </summary>
        private uint get_max_count(int Val)
        {
            uint _iIndex;
            switch (Val)
            {
                case 0:
                    _iIndex = 32;
                    break;
                case 1:
                    _iIndex = 64;
                    break;
                case 2:
                    _iIndex = 256;
                    break;
                case 3:
                    _iIndex = 512;
                    break;
                case 4:
                    _iIndex = 1024;
                    break;
                default:
                    _iIndex = 32;
                    break;
            }
            return _iIndex;
        }
        /// <summary>
        /// Inverse of get_max_count: 64, 256, 512 and 1024 give codes 1 to 4, and 32 or any count
        /// not in the table gives 0. For codes 0 to 4, get_max_count_setting(get_max_count(n))
        /// returns n.
        /// </summary>
        private byte get_max_count_setting(uint led_count)
        {
            byte _bVal;
            switch (led_count)
            {
                case 64:
                    _bVal = 1;
                    break;
                case 256:
                    _bVal = 2;
                    break;
                case 512:
                    _bVal = 3;
                    break;
                case 1024:
                    _bVal = 4;
                    break;
                default:
                    _bVal = 0;
                    break;
            }
            return _bVal;
        }
        /// <summary>
        /// Applies one code to every strip. It stores the count for strips 0 and 1, and for strips
        /// 2 to 4 as well when LedCtrlBy is at least Ag02_DLedC1E3. Byte s[2] carries strip 0 in
        /// its low nibble and strip 1 in its high nibble, and s[3] does the same for strips 2 and
        /// 3. Returns true only when WriteDataToDevice returns 1.
        /// </summary>
        private bool SetDLedOutputCount(int iVal)
        {
            byte[] s = new byte[64];
            byte val1 = 0;
            byte val2 = 0;
            UInt32 iLedCnt = 0;

            iLedCnt = get_max_count(iVal);
            STRIP0_MAX_LED_COUNT = STRIP1_MAX_LED_COUNT = iLedCnt;
            // The same code goes into both nibbles; codes 0 to 4 fit a nibble, so iVal = 3 gives
            // 0x33.
            val1 = (byte)(iVal << 4 | iVal);
            if (LedCtrlBy >= MCU_LedCtrlBy.Ag02_DLedC1E3)
            {
                STRIP2_MAX_LED_COUNT = STRIP3_MAX_LED_COUNT = STRIP4_MAX_LED_COUNT = iLedCnt;
                // On controllers below Ag02_DLedC1E3, val2 stays 0, so s[3] sends code 0 for both
                // upper nibbles while their stored counts are left as they were.
                val2 = val1;
            }
            s[0] = m_reportId;
            s[1] = (byte)MCU_CMD_8297.CMD_SET_DLED;
            s[2] = val1;
            s[3] = val2;

            int iRet;
            iRet = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);
            return (iRet == 1);
        }
        /// <summary>
        /// Per-strip variant. val1 and val2 start at 0, so the masks clear nothing and the report
        /// carries only the chosen strip's code; the other three nibbles go out as 0. For example,
        /// S2 with iVal 2 sends s[2] = 0x20 and s[3] = 0x00. A selector other than S1 to S4 stores
        /// no count and sends both bytes as zero.
        /// </summary>
        private bool SetDLedOutputCount(SEL_DSTRIP sel_strip, int iVal)
        {
            byte[] s = new byte[64];
            byte val1 = 0;
            byte val2 = 0;
            UInt32 iLedCnt = 0;

            iLedCnt = get_max_count(iVal);

            switch (sel_strip)
            {
                case SEL_DSTRIP.S1:
                    STRIP0_MAX_LED_COUNT = iLedCnt;
                    val1 &= 0xF0;
                    val1 |= (byte)(iVal << 0);
                    break;
                case SEL_DSTRIP.S2:
                    STRIP1_MAX_LED_COUNT = iLedCnt;
                    val1 &= 0x0F;
                    val1 |= (byte)(iVal << 4);
                    break;
                case SEL_DSTRIP.S3:
                    STRIP2_MAX_LED_COUNT = iLedCnt;
                    val2 &= 0xF0;
                    val2 |= (byte)(iVal << 0);
                    break;
                case SEL_DSTRIP.S4:
                    STRIP3_MAX_LED_COUNT = iLedCnt;
                    val2 &= 0x0F;
                    val2 |= (byte)(iVal << 4);
                    break;
            }

            s[0] = m_reportId;
            s[1] = (byte)MCU_CMD_8297.CMD_SET_DLED;
            s[2] = val1;
            s[3] = val2;

            int iRet;
            iRet = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);
            return (iRet == 1);
        }

        /// <summary>
        /// Sets all five strips in one report, where -1 means keep the stored count. For a kept
        /// strip, the code is rebuilt from its count with get_max_count_setting and packed into its
        /// nibble. For example, strip0 = 2 with a stored count of 32 and the rest -1 at 32 gives
        /// val1 = 0x02, marks the report as changed and sends it. Returns false when nothing
        /// changed, because iRet then stays 0, so false covers both "not sent" and "write failed".
        /// </summary>
        private bool SetDLedOutputCount1(int strip0, int strip1, int strip2, int strip3, int strip4)
        {
            byte[] s = new byte[64];
            byte val1 = 0;
            byte val2 = 0;
            UInt32 iLedCnt = 0;

            int iRet = 0;
            bool b_changed = false;
            if (strip0 == -1)
            {
                iLedCnt = STRIP0_MAX_LED_COUNT;
                val1 |= get_max_count_setting(iLedCnt);
            }
            else
            {
                iLedCnt = get_max_count(strip0);
                // A strip's code always goes into its nibble; only a count that differs from the
                // stored count marks the report as changed.
                val1 |= (byte)(strip0 << 0);
                if (iLedCnt != STRIP0_MAX_LED_COUNT)
                {
                    STRIP0_MAX_LED_COUNT = iLedCnt;
                    b_changed = true;
                }
            }

            if (strip1 == -1)
            {
                iLedCnt = STRIP1_MAX_LED_COUNT;
                val1 |= (byte)(get_max_count_setting(iLedCnt) << 4);
            }
            else
            {
                iLedCnt = get_max_count(strip1);
                val1 |= (byte)(strip1 << 4);
                if (iLedCnt != STRIP1_MAX_LED_COUNT)
                {
                    STRIP1_MAX_LED_COUNT = iLedCnt;
                    b_changed = true;
                }
            }

            if (strip2 == -1)
            {
                iLedCnt = STRIP2_MAX_LED_COUNT;
                val2 |= get_max_count_setting(iLedCnt);
            }
            else
            {
                iLedCnt = get_max_count(strip2);
                val2 |= (byte)(strip2);
                if (iLedCnt != STRIP2_MAX_LED_COUNT)
                {
                    STRIP2_MAX_LED_COUNT = iLedCnt;
                    b_changed = true;
                }
            }

            if (strip3 == -1)
            {
                iLedCnt = STRIP3_MAX_LED_COUNT;
                val2 |= (byte)(get_max_count_setting(iLedCnt) << 4);
            }
            else
            {
                iLedCnt = get_max_count(strip3);
                val2 |= (byte)(strip3 << 4);
                if (iLedCnt != STRIP3_MAX_LED_COUNT)
                {
                    STRIP3_MAX_LED_COUNT = iLedCnt;
                    b_changed = true;
                }
            }

            // Strip 4 shares the high nibble of val2 with strip 3, and the two are ORed, so strip
            // 3 code 1 and strip 4 code 2 produce high nibble 3. Unlike the other strips, a given
            // strip 4 code is packed only when it changes the stored count.
            if (strip4 == -1)
            {
                iLedCnt = STRIP4_MAX_LED_COUNT;
                val2 |= (byte)(get_max_count_setting(iLedCnt) << 4);
            }
            else
            {
                iLedCnt = get_max_count(strip4);
                if (iLedCnt != STRIP4_MAX_LED_COUNT)
                {
                    STRIP4_MAX_LED_COUNT = iLedCnt;
                    val2 |= (byte)(strip4 << 4);
                    b_changed = true;
                }
            }

            if (b_changed)
            {
                s[0] = m_reportId;
                s[1] = (byte)MCU_CMD_8297.CMD_SET_DLED;
                s[2] = val1;
                s[3] = val2;
                iRet = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);
            }
            return (iRet == 1);
        }
        #endregion
        #region //Get Digital LED Rainbow ColorObj
        /// <summary>
        /// Clears the list and refills it with seven fixed colors in a set order, so repeated calls
        /// replace the colors rather than append. Each color is built with the same brightness and
        /// the strip's calibration.
        /// </summary>
        private void init_rainbow_data(int _bri, RGBCalibration rgbCal, ref List<myColorObj> lstCObj)
        {
            if (lstCObj.Count > 0)
                lstCObj.Clear();

            myColorObj rColor_Red = new myColorObj(255, 0, 0, _bri, rgbCal);
            lstCObj.Add(rColor_Red);

            myColorObj rColor_Orange = new myColorObj(255, 127, 0, _bri, rgbCal);
            lstCObj.Add(rColor_Orange);

            myColorObj rColor_Yellow = new myColorObj(255, 255, 0, _bri, rgbCal);
            lstCObj.Add(rColor_Yellow);

            myColorObj rColor_Green = new myColorObj(0, 255, 0, _bri, rgbCal);
            lstCObj.Add(rColor_Green);

            myColorObj rColor_Cyan = new myColorObj(0, 0, 255, _bri, rgbCal);
            lstCObj.Add(rColor_Cyan);

            myColorObj rColor_Blue = new myColorObj(75, 0, 130, _bri, rgbCal);
            lstCObj.Add(rColor_Blue);

            myColorObj rColor_Purple = new myColorObj(148, 0, 211, _bri, rgbCal);
            lstCObj.Add(rColor_Purple);
        }
        /// <summary>
        /// Chooses the calibration and the rainbow list that belong to the strip. Any other
        /// LED_Strip value leaves every list unchanged.
        /// </summary>
        private void InitRainbowColorData(LED_Strip _strip, int _brightness)
        {
            switch (_strip)
            {
                case LED_Strip.Strip_0:
                    init_rainbow_data(_brightness, Cal_For_DStrip0, ref lstRainbow0);
                    break;
                case LED_Strip.Strip_1:
                    init_rainbow_data(_brightness, Cal_For_DStrip1, ref lstRainbow1);
                    break;
                case LED_Strip.Strip_2:
                    init_rainbow_data(_brightness, Cal_For_DStrip2, ref lstRainbow2);
                    break;
                case LED_Strip.Strip_3:
                    init_rainbow_data(_brightness, Cal_For_DStrip3, ref lstRainbow3);
                    break;
                case LED_Strip.Strip_4:
                    init_rainbow_data(_brightness, Cal_For_DStrip4, ref lstRainbow4);
                    break;
            }
        }
        #endregion


        #region  //Flash Effect
        /// <summary>
        /// Thread body that receives a boxed LMode_8297 and returns at once for any mode other than
        /// FLASH_DLED_C1 or FLASH_DLED_C3. sp_level is read only once, so a later speed change does
        /// not reach a running thread. Column 0 of the timing row is the pulse on-time, column 1
        /// the gap after each pulse, and column 2 the period. The final sleep is the period minus
        /// one on/gap pair. Column 2 must be at least the sum of columns 0 and 1, because
        /// Thread.Sleep throws for negative values other than -1.
        /// </summary>
        private void FlashThread(object obj)
        {
            int iCnt = 1;
            int iGpioEnTimeMs = 0;
            int iGpioDisTimeMs = 0;
            int iGpioOffTimeMs = 0;

            LMode_8297 lMode = (LMode_8297)obj;
            if (((lMode != LMode_8297.FLASH_DLED_C1) && (lMode != LMode_8297.FLASH_DLED_C3)))
                return;

            // C3 gives two pulses per cycle from FlashTiming. Because only one pair is subtracted,
            // a row of {50, 100, 1000} gives cycles of 2×150 + 850 = 1150 ms. C1 with the same row
            // in DFlashTiming gives one pulse and 1000 ms cycles.
            if (lMode == LMode_8297.FLASH_DLED_C3)
            {
                iCnt = 2;
                iGpioEnTimeMs = FlashTiming[sp_level, 0];
                iGpioDisTimeMs = FlashTiming[sp_level, 1];
                iGpioOffTimeMs = FlashTiming[sp_level, 2] - (FlashTiming[sp_level, 0] + FlashTiming[sp_level, 1]);
            }
            else
            {
                iGpioEnTimeMs = DFlashTiming[sp_level, 0];
                iGpioDisTimeMs = DFlashTiming[sp_level, 1];
                iGpioOffTimeMs = DFlashTiming[sp_level, 2] - (DFlashTiming[sp_level, 0] + DFlashTiming[sp_level, 1]);
            }

            // The loop has no exit condition, so the thread runs until it is terminated from
            // outside.
            while (true)
            {
                for (int i = 0; i < iCnt; i++)
                {
                    InvkSMBCtrl.BeatGpioCtrl(1);
                    Thread.Sleep(iGpioEnTimeMs);
                    InvkSMBCtrl.BeatGpioCtrl(0);
                    Thread.Sleep(iGpioDisTimeMs);
                }
                Thread.Sleep(iGpioOffTimeMs);
            }
        }
        #endregion
        #region //Digital Led

        /// <summary>
        /// Replaces the strip's ModeParam with a new one that holds mode and speed. Any other
        /// LED_Strip value stores nothing.
        /// </summary>
        private void SetDStripParam(LED_Strip _strip, LMode_8297 _LMode, int iSp)
        {
            switch (_strip)
            {
                case LED_Strip.Strip_0:
                    paramStrip0 = new ModeParam(_strip, _LMode, iSp);
                    break;
                case LED_Strip.Strip_1:
                    paramStrip1 = new ModeParam(_strip, _LMode, iSp);
                    break;
                case LED_Strip.Strip_2:
                    paramStrip2 = new ModeParam(_strip, _LMode, iSp);
                    break;
                case LED_Strip.Strip_3:
                    paramStrip3 = new ModeParam(_strip, _LMode, iSp);
                    break;
                case LED_Strip.Strip_4:
                    paramStrip4 = new ModeParam(_strip, _LMode, iSp);
                    break;
            }
        }
        /// <summary>
        /// Prepares a strip for a digital effect. It builds calibrated colors, sets the strip's
        /// bSetDigitalMode flag, enables that output and stops the frame threads. It then stores
        /// the direction, initialises the effect and stores the mode parameters. Returns 0 on
        /// success. An unknown strip returns ERROR_INVALID_OPERATION before anything changes. An
        /// unsupported mode returns it only after the flag, the output enable and the thread stop
        /// have already taken effect.
        /// </summary>
        private UInt32 Set_Digital_LED_Strip(LED_Strip strip, LMode_8297 mode, Color fgColor, Color bgColor, int Brightness, int Speed, int Direction)
        {
            UInt32 iRet = 0;

            /*############Init Color############*/
            myColorObj fgColorObj = null;
            myColorObj bgColorObj = null;
            switch (strip)
            {
                case LED_Strip.Strip_0:
                    // In Tri mode, three colors from tri_color_data are appended to the shared
                    // lstTriColor list, which is not cleared here, and fgColorObj and bgColorObj
                    // stay null when passed to Init_DLED_Effect.
                    if (mode == LMode_8297.LStripCtrlBy_Tri)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Color c = UIntToColor(tri_color_data[i]);
                            lstTriColor.Add(new myColorObj(c.R, c.G, c.B, Brightness, Cal_For_DStrip0));
                        }
                    }
                    else
                    {
                        fgColorObj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, Brightness, Cal_For_DStrip0);
                        bgColorObj = new myColorObj(bgColor.R, bgColor.G, bgColor.B, Brightness, Cal_For_DStrip0);
                    }
                    bSetDigitalMode_0 = true;
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT1, true);
                    break;
                case LED_Strip.Strip_1:
                    if (mode == LMode_8297.LStripCtrlBy_Tri)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Color c = UIntToColor(tri_color_data[i]);
                            lstTriColor.Add(new myColorObj(c.R, c.G, c.B, Brightness, Cal_For_DStrip1));
                        }
                    }
                    else
                    {
                        fgColorObj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, Brightness, Cal_For_DStrip1);
                        bgColorObj = new myColorObj(bgColor.R, bgColor.G, bgColor.B, Brightness, Cal_For_DStrip1);
                    }
                    bSetDigitalMode_1 = true;
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT2, true);
                    break;
                case LED_Strip.Strip_2:
                    if (mode == LMode_8297.LStripCtrlBy_Tri)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Color c = UIntToColor(tri_color_data[i]);
                            lstTriColor.Add(new myColorObj(c.R, c.G, c.B, Brightness, Cal_For_DStrip2));
                        }
                    }
                    else
                    {
                        fgColorObj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, Brightness, Cal_For_DStrip2);
                        bgColorObj = new myColorObj(bgColor.R, bgColor.G, bgColor.B, Brightness, Cal_For_DStrip2);
                    }
                    bSetDigitalMode_2 = true;
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT3, true);
                    break;
                case LED_Strip.Strip_3:
                    if (mode == LMode_8297.LStripCtrlBy_Tri)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Color c = UIntToColor(tri_color_data[i]);
                            lstTriColor.Add(new myColorObj(c.R, c.G, c.B, Brightness, Cal_For_DStrip3));
                        }
                    }
                    else
                    {
                        fgColorObj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, Brightness, Cal_For_DStrip3);
                        bgColorObj = new myColorObj(bgColor.R, bgColor.G, bgColor.B, Brightness, Cal_For_DStrip3);
                    }
                    bSetDigitalMode_3 = true;
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT4, true);
                    break;
                case LED_Strip.Strip_4:
                    if (mode == LMode_8297.LStripCtrlBy_Tri)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Color c = UIntToColor(tri_color_data[i]);
                            lstTriColor.Add(new myColorObj(c.R, c.G, c.B, Brightness, Cal_For_DStrip4));
                        }
                    }
                    else
                    {
                        fgColorObj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, Brightness, Cal_For_DStrip4);
                        bgColorObj = new myColorObj(bgColor.R, bgColor.G, bgColor.B, Brightness, Cal_For_DStrip4);
                    }
                    bSetDigitalMode_4 = true;
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT5, true);
                    break;
                default:
                    return ERROR_INVALID_OPERATION;
            }
            // 31 is 0x1F, which selects all five strip bits, so setting up one strip stops the
            // frame threads of every strip, not only the selected one.
            StopFrameThread(31);
            iDirection = Direction;

            // Every supported mode takes the same path, effect initialisation and then
            // SetDStripParam. Rainbow, Voice1 and Voice2 differ only in rebuilding the strip's
            // rainbow list first, at the same brightness.
            switch (mode)
            {
                case LMode_8297.LStripCtrlBy_Breath:
                case LMode_8297.LStripCtrlBy_Rainbow1:
                case LMode_8297.LStripCtrlBy_Rainbow2:
                case LMode_8297.LStripCtrlBy_ColorCycle:
                case LMode_8297.LStripCtrlBy_Static:
                case LMode_8297.LStripCtrlBy_BreathCycle:
                case LMode_8297.LStripCtrlBy_Running:
                case LMode_8297.LStripCtrlBy_Meteor:
                case LMode_8297.LStripCtrlBy_Tri:
                    Init_DLED_Effect(strip, mode, Brightness, fgColorObj, bgColorObj);
                    SetDStripParam(strip, mode, Speed);
                    break;
                case LMode_8297.LStripCtrlBy_Rainbow:
                case LMode_8297.LStripCtrlBy_Voice1:
                case LMode_8297.LStripCtrlBy_Voice2:
                    InitRainbowColorData(strip, Brightness);
                    Init_DLED_Effect(strip, mode, Brightness, fgColorObj, bgColorObj);
                    SetDStripParam(strip, mode, Speed);
                    break;
                default:
                    return ERROR_INVALID_OPERATION;
            }
            return iRet;
        }
        /// <summary>
        /// Bits 0 to 4 of iStopBit select strips 0 to 4, for example 0x05 for strips 0 and 2. Bits
        /// 2 to 4 are honoured only when LedCtrlBy is at least Ag02_DLedC1E3. Both the show and
        /// update threads of a selected strip are aborted if alive, and their references are
        /// cleared. A thread that has already ended keeps its reference.
        /// </summary>
        private void StopFrameThread(int iStopBit = 31)
        {
            if ((iStopBit & 0x01) != 0)
            {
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
            }
            if ((iStopBit & 0x02) != 0)
            {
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
            }
            if (LedCtrlBy >= MCU_LedCtrlBy.Ag02_DLedC1E3)
            {
                if ((iStopBit & 0x04) != 0)
                {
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
                }
                if ((iStopBit & 0x08) != 0)
                {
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
                }
                if ((iStopBit & 0x10) != 0)
                {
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
                }
            }

        }

        /// <summary>
        /// With rw 0, the shared strip 0 buffer is copied into OutData; with any other rw, InData
        /// is copied into it. Exactly STRIP0_MAX_DATA_BYTES bytes are copied, so both arrays must
        /// be at least that long or Array.Copy throws. The lock stops the update thread's write and
        /// the show thread's read from interleaving, so a sent frame is never half old and half
        /// new. Callers pass an 8-byte dummy for the argument that is not used.
        /// </summary>
        private void access_display_buffer0(int rw, byte[] InData, ref byte[] OutData)
        {
            lock (display_buff_token0)
            {
                if (rw == 0)
                {	//get
                    Array.Copy(strip0_display_buff, OutData, STRIP0_MAX_DATA_BYTES);
                }
                else
                {	//set
                    Array.Copy(InData, strip0_display_buff, STRIP0_MAX_DATA_BYTES);
                }
            }
        }
        /// <summary>
        /// Same contract as access_display_buffer0 for strip 1, with its own lock so one strip's
        /// threads never block another's.
        /// </summary>
        private void access_display_buffer1(int rw, byte[] InData, ref byte[] OutData)
        {
            lock (display_buff_token1)
            {
                if (rw == 0)
                {	//get
                    Array.Copy(strip1_display_buff, OutData, STRIP1_MAX_DATA_BYTES);
                }
                else
                {	//set
                    Array.Copy(InData, strip1_display_buff, STRIP1_MAX_DATA_BYTES);
                }
            }
        }
        /// <summary>
        /// Same contract for strip 2, guarded by display_buff_token2 and sized by
        /// STRIP2_MAX_DATA_BYTES.
        /// </summary>
        private void access_display_buffer2(int rw, byte[] InData, ref byte[] OutData)
        {
            lock (display_buff_token2)
            {
                if (rw == 0)
                {	//get
                    Array.Copy(strip2_display_buff, OutData, STRIP2_MAX_DATA_BYTES);
                }
                else
                {	//set
                    Array.Copy(InData, strip2_display_buff, STRIP2_MAX_DATA_BYTES);
                }
            }
        }
        /// <summary>
        /// Same contract for strip 3, guarded by display_buff_token3 and sized by
        /// STRIP3_MAX_DATA_BYTES.
        /// </summary>
        private void access_display_buffer3(int rw, byte[] InData, ref byte[] OutData)
        {
            lock (display_buff_token3)
            {
                if (rw == 0)
                {	//get
                    Array.Copy(strip3_display_buff, OutData, STRIP3_MAX_DATA_BYTES);
                }
                else
                {	//set
                    Array.Copy(InData, strip3_display_buff, STRIP3_MAX_DATA_BYTES);
                }
            }
        }
        /// <summary>
        /// Same contract for strip 4, guarded by display_buff_token4 and sized by
        /// STRIP4_MAX_DATA_BYTES.
        /// </summary>
        private void access_display_buffer4(int rw, byte[] InData, ref byte[] OutData)
        {
            lock (display_buff_token4)
            {
                if (rw == 0)
                {	//get
                    Array.Copy(strip4_display_buff, OutData, STRIP4_MAX_DATA_BYTES);
                }
                else
                {	//set
                    Array.Copy(InData, strip4_display_buff, STRIP4_MAX_DATA_BYTES);
                }
            }
        }

        /// <summary>
        /// Sends a strip 0 frame as times1 full chunks and one last chunk of iLed1 bytes. Each
        /// report holds the report id, the command, the little-endian byte offset in bytes 2 and 3,
        /// the payload length in byte 4, and the payload from byte 5. For example, times1 = 3 and
        /// iLed1 = 9 send offsets 0, 57 and 114, then 9 bytes at offset 171, for 180 bytes in all.
        /// Write results are ignored.
        /// </summary>
        private void DStrip0_Out_LED(byte[] lBuf)
        {
            int index = 0;
            byte[] s = new byte[64];
            byte cmd = (byte)MCU_CMD_8297.CMD_OUT_LED0;

            for (int i = 0; i < times1; i++)
            {
                Array.Clear(s, 0, s.Length);
                s[0] = m_reportId;
                s[1] = cmd;
                s[2] = (byte)(index & 0xFF);
                s[3] = (byte)((index >> 8) & 0xFF);
                // 0x39 is 57, and 5 header bytes plus 57 fit the 64-byte report.
                s[4] = 0x39;
                Array.Copy(lBuf, index, s, 5, 0x39);

                InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);
                index += 0x39;
            }

            // The last report is always sent, even when iLed1 is 0. iLed1 above 59 would not fit
            // after the 5-byte header, and Array.Copy would throw. Clearing first leaves the
            // unused tail zero.
            Array.Clear(s, 0, s.Length);
            s[0] = m_reportId;
            s[1] = cmd;
            s[2] = (byte)(index & 0xFF);
            s[3] = (byte)((index >> 8) & 0xFF);
            s[4] = (byte)iLed1;
            Array.Copy(lBuf, index, s, 5, iLed1);

            InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);
        }
        /// <summary>
        /// Same chunking as DStrip0_Out_LED for strip 1, using times2 full chunks, then iLed2
        /// bytes, with CMD_OUT_LED1.
        /// </summary>
        private void DStrip1_Out_LED(byte[] lBuf)
        {
            int index = 0;
            byte[] s = new byte[64];
            byte cmd = (byte)MCU_CMD_8297.CMD_OUT_LED1;

            for (int i = 0; i < times2; i++)
            {
                Array.Clear(s, 0, s.Length);
                s[0] = m_reportId;
                s[1] = cmd;
                s[2] = (byte)(index & 0xFF);
                s[3] = (byte)((index >> 8) & 0xFF);
                s[4] = 0x39;
                Array.Copy(lBuf, index, s, 5, 0x39);

                InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);
                index += 0x39;
            }

            Array.Clear(s, 0, s.Length);
            s[0] = m_reportId;
            s[1] = cmd;
            s[2] = (byte)(index & 0xFF);
            s[3] = (byte)((index >> 8) & 0xFF);
            s[4] = (byte)iLed2;
            Array.Copy(lBuf, index, s, 5, iLed2);

            InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);

        }
        /// <summary>
        /// Same chunking for strip 2, using times3 full chunks, then iLed3 bytes, with
        /// CMD_OUT_LED2.
        /// </summary>
        private void DStrip2_Out_LED(byte[] lBuf)
        {
            int index = 0;
            byte[] s = new byte[64];
            byte cmd = (byte)MCU_CMD_8297.CMD_OUT_LED2;

            for (int i = 0; i < times3; i++)
            {
                Array.Clear(s, 0, s.Length);
                s[0] = m_reportId;
                s[1] = cmd;
                s[2] = (byte)(index & 0xFF);
                s[3] = (byte)((index >> 8) & 0xFF);
                s[4] = 0x39;
                Array.Copy(lBuf, index, s, 5, 0x39);

                InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);
                index += 0x39;
            }

            Array.Clear(s, 0, s.Length);
            s[0] = m_reportId;
            s[1] = cmd;
            s[2] = (byte)(index & 0xFF);
            s[3] = (byte)((index >> 8) & 0xFF);
            s[4] = (byte)iLed3;
            Array.Copy(lBuf, index, s, 5, iLed3);

            InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);

        }
        /// <summary>
        /// Same chunking for strip 3, using times4 full chunks, then iLed4 bytes, with
        /// CMD_OUT_LED3.
        /// </summary>
        private void DStrip3_Out_LED(byte[] lBuf)
        {
            int index = 0;
            byte[] s = new byte[64];
            byte cmd = (byte)MCU_CMD_8297.CMD_OUT_LED3;

            for (int i = 0; i < times4; i++)
            {
                Array.Clear(s, 0, s.Length);
                s[0] = m_reportId;
                s[1] = cmd;
                s[2] = (byte)(index & 0xFF);
                s[3] = (byte)((index >> 8) & 0xFF);
                s[4] = 0x39;
                Array.Copy(lBuf, index, s, 5, 0x39);

                InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);
                index += 0x39;
            }

            Array.Clear(s, 0, s.Length);
            s[0] = m_reportId;
            s[1] = cmd;
            s[2] = (byte)(index & 0xFF);
            s[3] = (byte)((index >> 8) & 0xFF);
            s[4] = (byte)iLed4;
            Array.Copy(lBuf, index, s, 5, iLed4);

            InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);

        }
        /// <summary>
        /// Same chunking for strip 4, using times5 full chunks, then iLed5 bytes, with
        /// CMD_OUT_LED4.
        /// </summary>
        private void DStrip4_Out_LED(byte[] lBuf)
        {
            int index = 0;
            byte[] s = new byte[64];
            byte cmd = (byte)MCU_CMD_8297.CMD_OUT_LED4;

            for (int i = 0; i < times5; i++)
            {
                Array.Clear(s, 0, s.Length);
                s[0] = m_reportId;
                s[1] = cmd;
                s[2] = (byte)(index & 0xFF);
                s[3] = (byte)((index >> 8) & 0xFF);
                s[4] = 0x39;
                Array.Copy(lBuf, index, s, 5, 0x39);

                InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);
                index += 0x39;
            }

            Array.Clear(s, 0, s.Length);
            s[0] = m_reportId;
            s[1] = cmd;
            s[2] = (byte)(index & 0xFF);
            s[3] = (byte)((index >> 8) & 0xFF);
            s[4] = (byte)iLed5;
            Array.Copy(lBuf, index, s, 5, iLed5);

            InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, s, (byte)uFeatureLength);

        }

        /// <summary>
        /// Tiles the strip's wave pattern along its length and publishes the result to the display
        /// buffer, from which the show thread sends it. The split into count/12 whole copies plus
        /// remainder × 3 bytes lines up only if the pattern covers 12 LEDs at 3 bytes each. For
        /// example, 64 LEDs with a 36-byte pattern give 5 copies, 180 bytes, plus 4 × 3 = 12 bytes,
        /// which is 192 bytes, or 64 × 3. Any other selector copies nothing.
        /// </summary>
        private void CopyWaveData(SEL_DSTRIP sel_strip)
        {
            int iSetCnt = 0;
            int iSetRemainder = 0;
            int index = 0;
            int iWaveDataLen = 0;
            byte[] dummyCmd = new byte[8];
            byte[] wavedataCopy;

            switch (sel_strip)
            {
                case SEL_DSTRIP.S1:
                    iSetCnt = (int)(STRIP0_MAX_LED_COUNT / 0x0c);
                    iSetRemainder = (int)(STRIP0_MAX_LED_COUNT % 0x0c);
                    wavedataCopy = DStrip0_WavObj.GetWaveData1();
                    iWaveDataLen = wavedataCopy.Length;
                    for (int i = 0; i < iSetCnt; i++)
                    {
                        Array.Copy(wavedataCopy, 0, strip0_wave_buff, index, iWaveDataLen);
                        index += iWaveDataLen;
                    }
                    Array.Copy(wavedataCopy, 0, strip0_wave_buff, index, iSetRemainder * 3);
                    access_display_buffer0(1, strip0_wave_buff, ref dummyCmd);
                    break;
                case SEL_DSTRIP.S2:
                    iSetCnt = (int)(STRIP1_MAX_LED_COUNT / 0x0c);
                    iSetRemainder = (int)(STRIP1_MAX_LED_COUNT % 0x0c);
                    // Strip 1 alone chooses between two wave sources. It uses GetWaveData on AX
                    // chips, or on BX chips with that LED id, and GetWaveData1 otherwise.
                    if ((chip_ver == ChipVer.AX) || ((chip_ver == ChipVer.BX) && (m_LedId == 0x120007F)))
                        wavedataCopy = DStrip1_WavObj.GetWaveData();
                    else
                        wavedataCopy = DStrip1_WavObj.GetWaveData1();
                    iWaveDataLen = wavedataCopy.Length;
                    for (int i = 0; i < iSetCnt; i++)
                    {
                        Array.Copy(wavedataCopy, 0, strip1_wave_buff, index, iWaveDataLen);
                        index += iWaveDataLen;
                    }
                    Array.Copy(wavedataCopy, 0, strip1_wave_buff, index, iSetRemainder * 3);
                    access_display_buffer1(1, strip1_wave_buff, ref dummyCmd);
                    break;
                case SEL_DSTRIP.S3:
                    iSetCnt = (int)(STRIP2_MAX_LED_COUNT / 0x0c);
                    iSetRemainder = (int)(STRIP2_MAX_LED_COUNT % 0x0c);
                    wavedataCopy = DStrip2_WavObj.GetWaveData1();
                    iWaveDataLen = wavedataCopy.Length;
                    for (int i = 0; i < iSetCnt; i++)
                    {
                        Array.Copy(wavedataCopy, 0, strip2_wave_buff, index, iWaveDataLen);
                        index += iWaveDataLen;
                    }
                    Array.Copy(wavedataCopy, 0, strip2_wave_buff, index, iSetRemainder * 3);
                    access_display_buffer2(1, strip2_wave_buff, ref dummyCmd);
                    break;
                case SEL_DSTRIP.S4:
                    iSetCnt = (int)(STRIP3_MAX_LED_COUNT / 0x0c);
                    iSetRemainder = (int)(STRIP3_MAX_LED_COUNT % 0x0c);
                    wavedataCopy = DStrip3_WavObj.GetWaveData1();
                    iWaveDataLen = wavedataCopy.Length;
                    for (int i = 0; i < iSetCnt; i++)
                    {
                        Array.Copy(wavedataCopy, 0, strip3_wave_buff, index, iWaveDataLen);
                        index += iWaveDataLen;
                    }
                    Array.Copy(wavedataCopy, 0, strip3_wave_buff, index, iSetRemainder * 3);
                    access_display_buffer3(1, strip3_wave_buff, ref dummyCmd);
                    break;
                case SEL_DSTRIP.S5:
                    iSetCnt = (int)(STRIP4_MAX_LED_COUNT / 0x0c);
                    iSetRemainder = (int)(STRIP4_MAX_LED_COUNT % 0x0c);
                    wavedataCopy = DStrip4_WavObj.GetWaveData1();
                    iWaveDataLen = wavedataCopy.Length;
                    for (int i = 0; i < iSetCnt; i++)
                    {
                        Array.Copy(wavedataCopy, 0, strip4_wave_buff, index, iWaveDataLen);
                        index += iWaveDataLen;
                    }
                    Array.Copy(wavedataCopy, 0, strip4_wave_buff, index, iSetRemainder * 3);
                    access_display_buffer4(1, strip4_wave_buff, ref dummyCmd);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Loops while bSetDigitalMode_0 is true. Each pass takes a locked snapshot into a local
        /// buffer, sends it, then waits. The flag is checked once per pass, so clearing it ends the
        /// thread within one frame.
        /// </summary>
        private void show_frame_thread0(object _obj)
        {
            ModeParam modeParam = (ModeParam)_obj;
            byte[] dummyCmd = new byte[8];
            byte[] display_buff = new byte[STRIP0_MAX_DATA_BYTES];

            while (true)
            {
                if (bSetDigitalMode_0 != true)
                    return;

                access_display_buffer0(0, dummyCmd, ref display_buff);
                DStrip0_Out_LED(display_buff);
                // SpinUntil with a condition that is never true simply waits out the 25 ms
                // timeout, which gives at most about 40 frames a second less the send time.
                SpinWait.SpinUntil(() => { return false; }, 25);
            }
        }
        /// <summary>
        /// Drives strip 0's frames at a per-step delay. For Breath and BreathCycle, the delay is
        /// speed divided by 30 / wStep, and a zero wStep ends the thread. For example, speed 300
        /// and wStep 3 give 10 steps, so 30 ms. A wStep above 30 makes iLedCnt 0, and the division
        /// then throws DivideByZeroException.
        /// </summary>
        private void udpate_frame_thread0(object _obj)
        {
            int iSpeed;
            int m_index = 0;
            byte[] dummyCmd = new byte[8];

            ModeParam modeParam = (ModeParam)_obj;
            if ((modeParam.mode == LMode_8297.LStripCtrlBy_Breath)
                || (modeParam.mode == LMode_8297.LStripCtrlBy_BreathCycle))
            {
                if (DStrip0_WavObj.wStep == 0)
                    return;
                int iLedCnt = 30 / DStrip0_WavObj.wStep;
                iSpeed = modeParam.speed / iLedCnt;
            }
            else
                iSpeed = modeParam.speed;


            while (true)
            {
                if (bSetDigitalMode_0 != true)	//End Thread
                    return;

                // On strip 0 only Breath rebuilds wave data; BreathCycle falls through to the
                // scene list, unlike strip 1, which treats both alike.
                if (modeParam.mode == LMode_8297.LStripCtrlBy_Breath)
                {
                    CopyWaveData(SEL_DSTRIP.S1);
                }
                else
                {
                    // With no scenes, the thread logs and ends, while the show thread keeps
                    // sending whatever the buffer last held.
                    if (lstDLedScene0.Count == 0)
                    {
                        LogFile.wrLog(@"[err_165]: udpate_frame_thread0(), lstDLedScene0.Count == 0", false);
                        return;
                    }    
                    byte[] color_buff = lstDLedScene0[m_index];
                    access_display_buffer0(1, color_buff, ref dummyCmd);

                    // The index wraps after the last scene, so 4 scenes play 0, 1, 2, 3, 0 and so
                    // on.
                    if (m_index < (lstDLedScene0.Count - 1))
                        m_index++;
                    else
                        m_index = 0;
                }
                // Waits iSpeed ms between frames. A value of 0 does not wait, and a negative value
                // other than -1 makes SpinUntil throw.
                SpinWait.SpinUntil(() => { return false; }, iSpeed);
            }
        }
        /// <summary>
        /// Same loop as show_frame_thread0 for strip 1, reading through access_display_buffer1 and
        /// sending with DStrip1_Out_LED.
        /// </summary>
        private void show_frame_thread1(object _obj)
        {
            ModeParam modeParam = (ModeParam)_obj;
            byte[] dummyCmd = new byte[8];
            byte[] display_buff = new byte[STRIP1_MAX_DATA_BYTES];

            while (true)
            {
                if (bSetDigitalMode_1 != true)
                    return;

                access_display_buffer1(0, dummyCmd, ref display_buff);
                DStrip1_Out_LED(display_buff);
                SpinWait.SpinUntil(() => { return false; }, 25);
            }
        }
        /// <summary>
        /// Like udpate_frame_thread0, but for the breath modes the delay is speed divided by wStep
        /// directly. For example, speed 300 and wStep 3 give 100 ms, and a zero wStep ends the
        /// thread before the loop.
        /// </summary>
        private void udpate_frame_thread1(object _obj)
        {
            int iSpeed;
            int m_index = 0;
            byte[] dummyCmd = new byte[8];

            ModeParam modeParam = (ModeParam)_obj;
            if ((modeParam.mode == LMode_8297.LStripCtrlBy_Breath)
                || (modeParam.mode == LMode_8297.LStripCtrlBy_BreathCycle))
            {
                if (DStrip1_WavObj.wStep == 0)
                    return;
                iSpeed = modeParam.speed / DStrip1_WavObj.wStep;
            }
            else
                iSpeed = modeParam.speed;

            while (true)
            {
                if (bSetDigitalMode_1 != true)
                    return;

                // Strip 1 rebuilds tiled wave data for both Breath and BreathCycle. Every other
                // mode steps through lstDLedScene1.
                if ((modeParam.mode == LMode_8297.LStripCtrlBy_Breath)
                    || (modeParam.mode == LMode_8297.LStripCtrlBy_BreathCycle))
                {
                    CopyWaveData(SEL_DSTRIP.S2);
                }
                else
                {
                    // An empty scene list is logged and ends the thread, so the display buffer
                    // keeps its last frame.
                    if (lstDLedScene1.Count == 0)
                    {
                        LogFile.wrLog(@"[err_166]: udpate_frame_thread1(), lstDLedScene1.Count == 0", false);
                        return;
                    }
                    byte[] color_buff = lstDLedScene1[m_index];
                    access_display_buffer1(1, color_buff, ref dummyCmd);

                    if (m_index < (lstDLedScene1.Count - 1))
                        m_index++;
                    else
                        m_index = 0;
                }
                SpinWait.SpinUntil(() => { return false; }, iSpeed);
            }
        }
        #endregion
    }
}
#pragma warning restore CA1416
