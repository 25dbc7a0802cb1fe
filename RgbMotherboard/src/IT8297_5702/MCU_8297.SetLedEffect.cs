/*
 * Turns one lighting request into the shared setting_data record, sends it to the controller with
 * write_to_mcu, and can apply it at once. Under lockObj3 it first stops whatever could still drive
 * the LEDs: the SWaveMode1Thd thread, and the per-strip frame threads and digital strip control.
 * It then maps Divisions to a zone bit and a strip, and fills setting_data field by field for the
 * chosen mode. Digital strip effects are passed to Set_Digital_LED_Strip, and a fixed record still
 * goes through write_to_mcu. With bApplyNow, Apply gets a zone mask between short spin waits, and
 * one board and LED pairing gets an extra second write.
 */
using RgbCommon;
using System;
using System.Drawing;
using System.Threading;

namespace RgbMotherboard.IT8297_5702
{
    internal partial class MCU_8297
    {
        /// <summary>
        /// Divisions is -1 for every zone, or a zone number whose bit 2^Divisions is selected.
        /// iColor is -1 to keep the color the mode sets, otherwise its low 24 bits are used.
        /// Brightness_Lv is -1 to leave the brightness untouched. The method returns
        /// ERROR_INVALID_OPERATION when not connected or when the mode is not handled below.
        /// Otherwise it returns the result of write_to_mcu, or of Apply when bApplyNow is set.
        /// </summary>
        public uint SetLedEffect(LMode_8297 mode, int iColor, int speed_Lv, int Brightness_Lv, int Divisions = -1, bool bApplyNow = false)
        {
            // Every path that reaches the end overwrites this through write_to_mcu, and possibly
            // through Apply, so the starting zero is never returned as it stands.
            uint ret = 0U;
            // Only read when bApplyNow is true. It then holds the bit mask of zones passed to
            // Apply.
            int applyMask = 0;
            // Set when the mode forces its own Divisions value further down. When true, the method
            // waits an extra 100 ms before Apply.
            bool bForcedDivision = false;
            // Stays None unless Divisions names one of the digital strips for the current
            // LedCtrlBy type. With Divisions -1, the digital effect modes are passed
            // LED_Strip.None.
            LED_Strip led_Strip = LED_Strip.None;
            // This check runs before the lock is taken, so a disconnected device returns at once
            // and no field or thread is changed.
            if (uConnected == ERROR_INVALID_OPERATION)
            {
                return ERROR_INVALID_OPERATION;
            }
            // Every step below reads or rewrites shared fields: setting_data, the strip flags, the
            // per-strip speeds and the thread references. Holding lockObj3 for the whole
            // build-write-apply sequence keeps two callers from mixing their records.
            lock (this.lockObj3)
            {
                // default() zeroes every field of the struct. Any field a mode case does not set
                // is therefore sent as zero. For example, Full with Brightness_Lv -1 sends
                // MaxBrightness 0.
                this.setting_data = default(DataFormat_8297);
                // A running SWaveMode1Thd is stopped and the reference cleared, so a later call
                // does not find it alive. This happens for every mode and every Divisions value,
                // even if the mode then turns out to be unsupported.
                if (this.SWaveMode1Thd != null && this.SWaveMode1Thd.IsAlive)
                {
                    this.SWaveMode1Thd.Abort();
                    this.SWaveMode1Thd = null;
                }
                // Divisions -1 addresses the whole board, so every digital strip is released and
                // all five digital-mode flags are cleared. The frame threads are not stopped on
                // this path, unlike the per-strip path.
                if (Divisions == -1)
                {
                    // 31 is 1+2+4+8+16, the same five bits that the per-strip branches below pass
                    // to StopFrameThread one at a time.
                    this.Enable_DLedStripCtrl(31, false);
                    this.bSetDigitalMode_0 = false;
                    this.bSetDigitalMode_1 = false;
                    this.bSetDigitalMode_2 = false;
                    this.bSetDigitalMode_3 = false;
                    this.bSetDigitalMode_4 = false;
                }
                else
                {
                    // A single-strip request only releases that one strip. The strip numbers
                    // differ by controller type: MixType1 and IT82950 use Divisions 2 and 3, and
                    // every other type uses 5 through 9.
                    switch (this.LedCtrlBy)
                    {
                        case LED_CTRL_BY.MixType1:
                        case LED_CTRL_BY.IT82950:
                            // The comparison uses the enum's numeric order. A mode whose value
                            // lies between StarSlide and RippleCrazy is a digital strip effect and
                            // keeps the strip under digital control, so Set_Digital_LED_Strip can
                            // drive it. Any other mode disables that strip first.
                            if (mode < LMode_8297.StarSlide || mode > LMode_8297.RippleCrazy)
                            {
                                switch (Divisions)
                                {
                                    // Division 2 maps to the first digital output: flag 0,
                                    // frame-thread bit 1 and OUT1. Division 3 maps to the second:
                                    // flag 1, bit 2 and OUT2.
                                    case 2:
                                        this.bSetDigitalMode_0 = false;
                                        // The frame thread is stopped before digital control is
                                        // turned off, so nothing keeps pushing frames to the strip
                                        // after it is handed back.
                                        this.StopFrameThread(1);
                                        this.Enable_DLedStripCtrl(RGB_8297_StripSel.OUT1, false);
                                        break;
                                    case 3:
                                        this.bSetDigitalMode_1 = false;
                                        this.StopFrameThread(2);
                                        this.Enable_DLedStripCtrl(RGB_8297_StripSel.OUT2, false);
                                        break;
                                }
                            }
                            break;
                        default:
                            // This is the same digital-effect range test as above. Here Divisions
                            // 5 to 9 map to outputs OUT1 to OUT5 and frame-thread bits 1, 2, 4, 8
                            // and 16. A Divisions value outside these, such as 0 or 4, leaves
                            // every strip as it was.
                            if (mode < LMode_8297.StarSlide || mode > LMode_8297.RippleCrazy)
                            {
                                switch (Divisions)
                                {
                                    case 5:
                                        this.bSetDigitalMode_0 = false;
                                        this.StopFrameThread(1);
                                        this.Enable_DLedStripCtrl(RGB_8297_StripSel.OUT1, false);
                                        break;
                                    case 6:
                                        this.bSetDigitalMode_1 = false;
                                        this.StopFrameThread(2);
                                        this.Enable_DLedStripCtrl(RGB_8297_StripSel.OUT2, false);
                                        break;
                                    case 7:
                                        this.bSetDigitalMode_2 = false;
                                        this.StopFrameThread(4);
                                        this.Enable_DLedStripCtrl(RGB_8297_StripSel.OUT3, false);
                                        break;
                                    case 8:
                                        this.bSetDigitalMode_3 = false;
                                        this.StopFrameThread(8);
                                        this.Enable_DLedStripCtrl(RGB_8297_StripSel.OUT4, false);
                                        break;
                                    case 9:
                                        this.bSetDigitalMode_4 = false;
                                        this.StopFrameThread(16);
                                        this.Enable_DLedStripCtrl(RGB_8297_StripSel.OUT5, false);
                                        break;
                                }
                            }
                            break;
                    }
                }
                // This resolves which digital strip a later Set_Digital_LED_Strip call targets,
                // and records the caller's speed for that strip. It uses the same per-controller
                // numbering as the cleanup above.
                switch (this.LedCtrlBy)
                {
                    case LED_CTRL_BY.MixType1:
                    case LED_CTRL_BY.IT82950:
                        // For MixType1 and IT82950, Divisions 2 gives Strip_0 and Divisions 3
                        // gives Strip_1. Any other value leaves led_Strip as None and stores no
                        // speed.
                        switch (Divisions)
                        {
                            case 2:
                                led_Strip = LED_Strip.Strip_0;
                                this.strip0_speed_lv = speed_Lv;
                                break;
                            case 3:
                                led_Strip = LED_Strip.Strip_1;
                                this.strip1_speed_lv = speed_Lv;
                                break;
                        }
                        break;
                    default:
                        // For the remaining controller types the mapping is shifted by three. For
                        // example, Divisions 7 gives Strip_2 and stores speed_Lv in
                        // strip2_speed_lv.
                        switch (Divisions)
                        {
                            case 5:
                                led_Strip = LED_Strip.Strip_0;
                                this.strip0_speed_lv = speed_Lv;
                                break;
                            case 6:
                                led_Strip = LED_Strip.Strip_1;
                                this.strip1_speed_lv = speed_Lv;
                                break;
                            case 7:
                                led_Strip = LED_Strip.Strip_2;
                                this.strip2_speed_lv = speed_Lv;
                                break;
                            case 8:
                                led_Strip = LED_Strip.Strip_3;
                                this.strip3_speed_lv = speed_Lv;
                                break;
                            case 9:
                                led_Strip = LED_Strip.Strip_4;
                                this.strip4_speed_lv = speed_Lv;
                                break;
                        }
                        break;
                }
                // Zone_Sel0 is a bit mask of the zones the record addresses. It may be replaced
                // later: many mode cases clear it to zero.
                if (Divisions == -1)
                {
                    // This relies on enum order. IT82950 and every LED_CTRL_BY value after it get
                    // an 11-bit all-zones mask (2047). Earlier types get an 8-bit mask (255).
                    if (this.LedCtrlBy >= LED_CTRL_BY.IT82950)
                    {
                        this.setting_data.Zone_Sel0 = 2047U;
                    }
                    else
                    {
                        this.setting_data.Zone_Sel0 = 255U;
                    }
                }
                else
                {
                    // One bit for the requested zone. For example, Divisions 5 gives 2^5 = 32 and
                    // Divisions 9 gives 512. A negative value other than -1, such as -2, gives
                    // 0.25, which the cast turns into 0.
                    this.setting_data.Zone_Sel0 = (uint)Math.Pow(2.0, Divisions);
                }
                // Valid_Speed turns the caller's level into sp_level, the row index for the
                // two-dimensional timing tables used by the built-in modes. The digital strip
                // modes below index their tables with the raw speed_Lv instead.
                this.sp_level = this.Valid_Speed(speed_Lv);
                switch (mode)
                {
                    // A static color. Time base 0 and only the brightness matter. Mode_Sel is the
                    // enum's own numeric value.
                    case LMode_8297.Full:
                        this.setting_data.Mode_Sel = (byte)mode;
                        this.setting_data.wTime_base0 = 0;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            // After IsValid_Brightness, the level is also capped at 8 for this
                            // mode before it indexes LedBrightness. A request of 10, if
                            // IsValid_Brightness lets it through, is sent as LedBrightness[8].
                            if (Brightness_Lv > 8)
                            {
                                Brightness_Lv = 8;
                            }
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        break;
                    // Breathing takes its three time bases from row sp_level of PluseTiming.
                    // MaxBrightness is fixed at 100 here, so Brightness_Lv has no effect on this
                    // mode.
                    case LMode_8297.Breath:
                        this.setting_data.Mode_Sel = (byte)mode;
                        this.setting_data.wTime_base0 = (ushort)MCU_8297.PluseTiming[this.sp_level, 0];
                        this.setting_data.wTime_base1 = (ushort)MCU_8297.PluseTiming[this.sp_level, 1];
                        this.setting_data.wTime_base2 = (ushort)MCU_8297.PluseTiming[this.sp_level, 2];
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.CtrlVal0 = 0;
                        this.setting_data.CtrlVal1 = 1;
                        break;
                    // Flash reads row sp_level of FlashTiming, recomputing sp_level the same way
                    // as above. It sets CtrlOem0 to 1, which is what separates its record from
                    // SyncLight's apart from the timing table.
                    case LMode_8297.Flash:
                        this.setting_data.Mode_Sel = (byte)mode;
                        this.sp_level = this.Valid_Speed(speed_Lv);
                        this.setting_data.wTime_base0 = (ushort)MCU_8297.FlashTiming[this.sp_level, 0];
                        this.setting_data.wTime_base1 = (ushort)MCU_8297.FlashTiming[this.sp_level, 1];
                        this.setting_data.wTime_base2 = (ushort)MCU_8297.FlashTiming[this.sp_level, 2];
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.CtrlVal0 = 0;
                        this.setting_data.CtrlVal1 = 1;
                        this.setting_data.CtrlOem0 = 1;
                        break;
                    // Mode_Sel is the literal 3, not the enum value. The timings come from
                    // DFlashTiming and CtrlOem0 is 2.
                    case LMode_8297.SyncLight:
                        this.setting_data.Mode_Sel = 3;
                        this.setting_data.wTime_base0 = (ushort)MCU_8297.DFlashTiming[this.sp_level, 0];
                        this.setting_data.wTime_base1 = (ushort)MCU_8297.DFlashTiming[this.sp_level, 1];
                        this.setting_data.wTime_base2 = (ushort)MCU_8297.DFlashTiming[this.sp_level, 2];
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.CtrlVal0 = 0;
                        this.setting_data.CtrlVal1 = 1;
                        this.setting_data.CtrlOem0 = 2;
                        break;
                    // These two modes build no device record of their own: Mode_Sel stays 0 from
                    // the reset above. Beat_Enable(true) is called, and a background FlashThread
                    // is started with the mode as its argument.
                    case LMode_8297.FlashLightTrace:
                    case LMode_8297.BreathLightTrace:
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.Beat_Enable(true);
                        // The new thread's reference is kept in FlashThd. IsBackground lets the
                        // process exit without waiting for it.
                        this.FlashThd = new Thread(new ParameterizedThreadStart(this.FlashThread));
                        this.FlashThd.IsBackground = true;
                        this.FlashThd.Start(mode);
                        break;
                    // Pulse uses only the first two columns of row sp_level in CycleTiming, so
                    // wTime_base2 stays 0. CtrlVal0 is 7.
                    case LMode_8297.Pluse:
                        this.setting_data.Mode_Sel = (byte)mode;
                        this.setting_data.wTime_base0 = (ushort)MCU_8297.CycleTiming[this.sp_level, 0];
                        this.setting_data.wTime_base1 = (ushort)MCU_8297.CycleTiming[this.sp_level, 1];
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.CtrlVal0 = 7;
                        break;
                    // Wave uses the one-dimensional WaveTiming table indexed by sp_level for
                    // wTime_base0. The other two time bases are cleared explicitly.
                    case LMode_8297.Wave:
                        this.setting_data.Mode_Sel = (byte)mode;
                        this.sp_level = this.Valid_Speed(speed_Lv);
                        this.setting_data.wTime_base0 = (ushort)MCU_8297.WaveTiming[this.sp_level];
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 1;
                        break;
                    // Only Mode_Sel 1 and a fixed time base of 800 are set. Speed and brightness
                    // arguments are ignored, so MaxBrightness goes out as 0.
                    case LMode_8297.WaveTopDown:
                        this.setting_data.Mode_Sel = 1;
                        this.setting_data.wTime_base0 = 800;
                        break;
                    // Blink uses fixed timing (100) and control values 1 and 5, whatever speed_Lv
                    // is. Only the brightness follows the caller.
                    case LMode_8297.Blink:
                        this.setting_data.Mode_Sel = (byte)mode;
                        this.setting_data.wTime_base0 = 100;
                        this.setting_data.CtrlVal0 = 1;
                        this.setting_data.CtrlVal1 = 5;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        break;
                    // This and the pattern modes below clear both zone masks, discarding the
                    // Zone_Sel0 computed from Divisions. Colors and every time base are written
                    // explicitly instead of relying on the reset.
                    case LMode_8297.ALedStack:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = (byte)mode;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 1200;
                        this.setting_data.wTime_base1 = 100;
                        this.setting_data.wTime_base2 = 360;
                        this.setting_data.wTime_base3 = 1200;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlVal0 = (this.setting_data.CtrlVal1 = (this.setting_data.CtrlOem1 = 0)));
                        break;
                    // ALedStack2 and ALedStack4 share one record: a 200 time base, CtrlVal0 7 and
                    // everything else zero. They differ only in the Mode_Sel value taken from the
                    // enum.
                    case LMode_8297.ALedStack2:
                    case LMode_8297.ALedStack4:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = (byte)mode;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 200;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    // Same layout as ALedStack, with shorter time bases: 840/20/200/840 instead of
                    // 1200/100/360/1200.
                    case LMode_8297.ALedStack3:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = (byte)mode;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 840;
                        this.setting_data.wTime_base1 = 20;
                        this.setting_data.wTime_base2 = 200;
                        this.setting_data.wTime_base3 = 840;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlVal0 = (this.setting_data.CtrlVal1 = (this.setting_data.CtrlOem1 = 0)));
                        break;
                    // From here the numbered Wave modes alternate between Mode_Sel 9 (odd numbers)
                    // and 10 (even numbers). Each differs only in its fixed time bases and control
                    // values. Wave5 to Wave14 still honor Brightness_Lv.
                    case LMode_8297.Wave5:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 100;
                        this.setting_data.wTime_base1 = 30;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlVal0 = (this.setting_data.CtrlVal1 = (this.setting_data.CtrlOem1 = 0)));
                        break;
                    case LMode_8297.Wave6:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 200;
                        this.setting_data.wTime_base1 = 30;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlVal0 = (this.setting_data.CtrlVal1 = (this.setting_data.CtrlOem1 = 0)));
                        break;
                    case LMode_8297.Wave7:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 120;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 0;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave8:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 30;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 0;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave9:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 60;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 2;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave10:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        // Wave10 is the only numbered Wave mode that sends two nonzero fixed
                        // colors in dwColor0 and dwColor1. A caller's iColor other than -1 still
                        // replaces dwColor0 below.
                        this.setting_data.dwColor0 = 14745552U;
                        this.setting_data.dwColor1 = 4915330U;
                        this.setting_data.wTime_base0 = 5000;
                        this.setting_data.wTime_base1 = 2000;
                        this.setting_data.wTime_base2 = 500;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 0;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave11:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 100;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave12:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 130;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 32;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave13:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 360;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave14:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        if (Brightness_Lv != -1)
                        {
                            Brightness_Lv = this.IsValid_Brightness(Brightness_Lv);
                            this.setting_data.MaxBrightness = LedBrightness[Brightness_Lv];
                        }
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 160;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 22;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    // From Wave15 on, MaxBrightness is fixed, so Brightness_Lv is ignored. iColor
                    // still overrides dwColor0 after the switch unless it is -1.
                    case LMode_8297.Wave15:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 900;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 4;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave16:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 250;
                        this.setting_data.wTime_base1 = 200;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 16;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave17:
                        // Wave17, Wave18, Wave35 and Wave36 also have their Divisions forced to 2
                        // after the switch. Their zone and apply mask therefore come from that
                        // value, not from the caller's.
                        LogFile.wrLog("[msg_7152]: SetLedEffect(), Set to LMode_8297.Wave17", false);
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 550;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave18:
                        LogFile.wrLog("[msg_7153]: SetLedEffect(), Set to LMode_8297.Wave18", false);
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 125;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 32;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave19:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 650;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave20:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 500;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 8;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave21:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 100;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 49;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave22:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 200;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 21;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    // Wave23 sends an all-zero record apart from Mode_Sel 9: zero brightness, zero
                    // timing and zero colors. Wave24, Wave31 and Wave32 do the same with Mode_Sel
                    // 10 or 9.
                    case LMode_8297.Wave23:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 0;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 0;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 0;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave24:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 0;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 0;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 0;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave25:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 75;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 650;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave26:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 75;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 350;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 14;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave27:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 80;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 650;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 32;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave28:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 40;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 44;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave29:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 650;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave30:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 300;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 14;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave31:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 0;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 0;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 0;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave32:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 0;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 0;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 0;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave33:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 60;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 35;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave34:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 80;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 14;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave35:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 60;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 35;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.Wave36:
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 80;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 14;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    // The system patterns log the request and later force Divisions to 1. The
                    // _MCU1 variants force it to 0, so their write and apply go to that fixed zone
                    // whatever the caller passed.
                    case LMode_8297.SystemPatter1:
                        LogFile.wrLog("[msg_0114]: Set mode to SysPattern1", false);
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 500;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    // SystemPatter2 is the only mode here, along with its _MCU1 twin, that sets a
                    // nonzero MinBrightness (30). Its CtrlVal1 of 1 also differs from
                    // SystemPatter1's record.
                    case LMode_8297.SystemPatter2:
                        LogFile.wrLog("[msg_0115]: Set mode to SysPattern2", false);
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 30;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 90;
                        this.setting_data.wTime_base1 = 500;
                        this.setting_data.wTime_base2 = 3000;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 39;
                        this.setting_data.CtrlVal1 = 1;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    // Same record as SystemPatter1 except for the shorter 360 time base, and the
                    // forced Divisions of 0 applied below.
                    case LMode_8297.SystemPatter1_MCU1:
                        LogFile.wrLog("[msg_0116]: Set mode to SysPattern1_MCU1", false);
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 9;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 0;
                        this.setting_data.dwColor0 = (this.setting_data.dwColor1 = 0U);
                        this.setting_data.wTime_base0 = 360;
                        this.setting_data.wTime_base1 = 0;
                        this.setting_data.wTime_base2 = 0;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 7;
                        this.setting_data.CtrlVal1 = 0;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    case LMode_8297.SystemPatter2_MCU1:
                        LogFile.wrLog("[msg_0117]: Set mode to SysPattern2_MCU1", false);
                        this.setting_data.Zone_Sel0 = (this.setting_data.Zone_Sel1 = 0U);
                        this.setting_data.Mode_Sel = 10;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.MinBrightness = 30;
                        this.setting_data.dwColor0 = 0U;
                        this.setting_data.dwColor1 = 0U;
                        this.setting_data.wTime_base0 = 90;
                        this.setting_data.wTime_base1 = 500;
                        this.setting_data.wTime_base2 = 3000;
                        this.setting_data.wTime_base3 = 0;
                        this.setting_data.CtrlVal0 = 39;
                        this.setting_data.CtrlVal1 = 1;
                        this.setting_data.CtrlOem0 = (this.setting_data.CtrlOem1 = 0);
                        break;
                    // Digital strip effects are sent through Set_Digital_LED_Strip to the strip
                    // picked from Divisions. Their timing tables are indexed by the caller's
                    // speed_Lv directly, so it must already be a valid index into the table the
                    // mode uses.
                    case LMode_8297.StarSlide:
                        // StarSlide ignores iColor and passes black for both colors, with
                        // WaveTiming for its speed. The later iColor step still writes into
                        // setting_data, but only the strip call carries this effect.
                        this.Set_Digital_LED_Strip(led_Strip, mode, Color.Black, Color.Black, Brightness_Lv, MCU_8297.WaveTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.MeteorRace:
                        // The remaining digital effects pass iColor, turned into a Color by
                        // UIntToColor, as the first color and black as the second. Only the timing
                        // table differs per effect. Snow and SnowCrazy share ColorStackTiming, and
                        // Ripple and RippleCrazy share ColorRainTiming.
                        this.Set_Digital_LED_Strip(led_Strip, mode, this.UIntToColor((uint)iColor), Color.Black, Brightness_Lv, MCU_8297.StarSlideTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.Meteor:
                        this.Set_Digital_LED_Strip(led_Strip, mode, this.UIntToColor((uint)iColor), Color.Black, Brightness_Lv, MCU_8297.MeteorTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.Shaking:
                        this.Set_Digital_LED_Strip(led_Strip, mode, this.UIntToColor((uint)iColor), Color.Black, Brightness_Lv, MCU_8297.ShakingTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.Recover:
                        this.Set_Digital_LED_Strip(led_Strip, mode, this.UIntToColor((uint)iColor), Color.Black, Brightness_Lv, MCU_8297.RecoverTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.ButterflyCrazy:
                        this.Set_Digital_LED_Strip(led_Strip, mode, this.UIntToColor((uint)iColor), Color.Black, Brightness_Lv, MCU_8297.DoubleMeteorTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.Snow:
                        this.Set_Digital_LED_Strip(led_Strip, mode, this.UIntToColor((uint)iColor), Color.Black, Brightness_Lv, MCU_8297.ColorStackTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.SnowCrazy:
                        this.Set_Digital_LED_Strip(led_Strip, mode, this.UIntToColor((uint)iColor), Color.Black, Brightness_Lv, MCU_8297.ColorStackTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.Ripple:
                        this.Set_Digital_LED_Strip(led_Strip, mode, this.UIntToColor((uint)iColor), Color.Black, Brightness_Lv, MCU_8297.ColorRainTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.RippleCrazy:
                        this.Set_Digital_LED_Strip(led_Strip, mode, this.UIntToColor((uint)iColor), Color.Black, Brightness_Lv, MCU_8297.ColorRainTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.Wave101:
                        this.Set_Digital_LED_Strip(led_Strip, mode, this.UIntToColor((uint)iColor), Color.Black, Brightness_Lv, MCU_8297.WaveTiming[speed_Lv], 0);
                        break;
                    case LMode_8297.RAINBOW_DIGITAL_LED_CTRL:
                        // The rainbow strip mode passes a fixed timing of 60 and a final argument
                        // of 1 instead of 0, so both speed_Lv and iColor are ignored for the strip
                        // call.
                        this.Set_Digital_LED_Strip(led_Strip, mode, Color.Black, Color.Black, Brightness_Lv, 60, 1);
                        break;
                    // Direct builds no effect fields. The record keeps only the zone mask (and a
                    // color, if iColor is given), and is still written to the controller below.
                    case LMode_8297.Direct:
                        break;
                    default:
                        // Unknown modes leave before write_to_mcu. By this point setting_data has
                        // been reset and threads and strips may already have been stopped.
                        ret = ERROR_INVALID_OPERATION;
                        return ret;
                }
                // Only the low 24 bits of iColor are sent. For example, 0x12FF8800 becomes
                // 0x00FF8800. This replaces whatever dwColor0 the mode case set, including
                // Wave10's fixed color.
                if (iColor != -1)
                {
                    this.setting_data.dwColor0 = (uint)(iColor & 16777215);
                }
                // For digital effects the effect itself was set through Set_Digital_LED_Strip. The
                // record written here is a fixed one instead: Mode_Sel 1, time base 0, no color
                // and MaxBrightness 255. This undoes the iColor step just above for these modes.
                if (mode >= LMode_8297.StarSlide && mode <= LMode_8297.RippleCrazy)
                {
                    this.setting_data.Mode_Sel = 1;
                    this.setting_data.wTime_base0 = 0;
                    this.setting_data.dwColor0 = 0U;
                    this.setting_data.MaxBrightness = 255;
                }
                // These modes always target a fixed zone. Divisions is replaced after Zone_Sel0
                // was computed, and those modes cleared Zone_Sel0 anyway. The new value only
                // reaches write_to_mcu and the apply mask.
                switch (mode)
                {
                    case LMode_8297.SystemPatter1:
                    case LMode_8297.SystemPatter2:
                        Divisions = 1;
                        bForcedDivision = true;
                        break;
                    case LMode_8297.SystemPatter1_MCU1:
                    case LMode_8297.SystemPatter2_MCU1:
                        Divisions = 0;
                        bForcedDivision = true;
                        break;
                    case LMode_8297.Wave17:
                    case LMode_8297.Wave18:
                    case LMode_8297.Wave35:
                    case LMode_8297.Wave36:
                        Divisions = 2;
                        bForcedDivision = true;
                        break;
                }
                // The record is sent for the resolved Divisions (-1 for all zones) but does not
                // take effect until Apply is called here or by a later caller.
                ret = this.write_to_mcu(Divisions);
                if (bApplyNow)
                {
                    // With all zones addressed, records with Mode_Sel 6, 9 or 10 are applied with
                    // mask 1 only. Everything else gets the 11-bit mask 2047, even on controllers
                    // that used the 8-bit zone mask 255 above.
                    if (Divisions == -1)
                    {
                        if (this.setting_data.Mode_Sel == 6 || this.setting_data.Mode_Sel == 9 || this.setting_data.Mode_Sel == 10)
                        {
                            applyMask = 1;
                        }
                        else
                        {
                            applyMask = 2047;
                        }
                    }
                    else
                    {
                        // One bit for the zone. For example, a forced Divisions of 2 gives mask 4,
                        // and the _MCU1 patterns with Divisions 0 give mask 1.
                        applyMask = (int)Math.Pow(2.0, Divisions);
                    }
                    if (bForcedDivision)
                    {
                        // The condition never becomes true, so this always waits the full 100 ms
                        // before Apply, and only for modes whose Divisions was forced.
                        SpinWait.SpinUntil(() => false, 100);
                    }
                    // ret now holds the result of Apply, replacing the one from write_to_mcu.
                    ret = this.Apply(applyMask);
                    // This fixed 25 ms pause follows every Apply, including before the extra write
                    // below.
                    SpinWait.SpinUntil(() => false, 25);
                    // The extra step runs only when the board, the LED id and the just-applied
                    // Mode_Sel of 9 all match. It builds a second record from scratch and does not
                    // depend on the caller's arguments.
                    if (this.MbId2 == MBIdentify.Z390 && this.m_LedId == 37749215UL && this.setting_data.Mode_Sel == 9)
                    {
                        // Resetting setting_data means the first record's fields do not leak into
                        // this one. Any field not set next goes out as zero.
                        this.setting_data = default(DataFormat_8297);
                        // 48 is 16+32, selecting zone bits 4 and 5.
                        this.setting_data.Zone_Sel0 = 48U;
                        this.setting_data.Zone_Sel1 = 0U;
                        this.setting_data.Mode_Sel = 4;
                        this.setting_data.MaxBrightness = 100;
                        this.setting_data.wTime_base0 = 2000;
                        this.setting_data.wTime_base1 = 1500;
                        this.setting_data.CtrlVal0 = 7;
                        // The second record is written for Divisions 1 and applied with mask 2,
                        // which is 2^1. ret ends up holding this Apply's result.
                        ret = this.write_to_mcu(1);
                        ret = this.Apply(2);
                    }
                }
            }
            // The lock has been released by now. The value is the last write or apply result, or 0
            // from a successful write when nothing was applied.
            return ret;
        }
    }
}
