/*
 * Runs the background loops that animate the digital LED strips and the scene schedules, plus
 * small helpers for colour conversion, buffer reset and mode mapping. For strips 2, 3 and 4 a pair
 * of threads shares one display buffer through access_display_buffer2/3/4. The update thread hands
 * that method the next scene frame with selector 1, or calls CopyWaveData, at the mode's pace. The
 * show thread fetches the buffer with selector 0 and passes it to the strip's Out_LED method about
 * every 25 ms. Both threads of a pair stop once their bSetDigitalMode flag is cleared. SceneTasks
 * starts one task per listed zone, and each ScenesTask steps through that zone's scene list until
 * the shared cancellation token fires.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RgbMotherboard.IT8297_5702
{
    internal partial class MCU_8297
    {
        /// <summary>
        /// BX takes the implicit value 1.
        /// </summary>
        public enum ChipVer:int
        {
            AX = 0,
            BX
        }
        /// <summary>
        /// Ten levels that rise with the index; the last two entries are both 255, the byte
        /// maximum.
        /// </summary>
        public static byte[] LedBrightness = new byte[] { 26, 51, 77, 102, 128, 153, 179, 204, 255, 255};

       
        /// <summary>
        /// Every timing table here has ten rows, indexed 0 to 9, and no entry grows as the row
        /// index rises; PluseTiming and the two Flash tables hold three numbers per row,
        /// CycleTiming two.
        /// </summary>
        public static int[,] PluseTiming = new int[,] { { 1600, 1600, 200 }, { 1400, 1400, 200 }, { 1200, 1200, 200 }, { 1000, 1000, 200 }, { 900, 900, 200 }, { 800, 800, 200 }, { 700, 700, 200 }, { 600, 600, 200 }, { 500, 500, 200 }, { 400, 400, 200 } };
        public static int[,] FlashTiming = new int[,] { { 100, 100, 2400 }, { 100, 100, 2200 }, { 100, 100, 2000 }, { 100, 100, 1800 }, { 100, 100, 1600 }, { 100, 100, 1400 }, { 100, 100, 1200 }, { 100, 100, 1000 }, { 100, 100, 800 }, { 100, 100, 600 } };
        public static int[,] DFlashTiming = new int[,] { { 100, 100, 2600 }, { 100, 100, 2400 }, { 100, 100, 2200 }, { 100, 100, 2000 }, { 100, 100, 1800 }, { 100, 100, 1600 }, { 100, 100, 1400 }, { 100, 100, 1200 }, { 100, 100, 1000 }, { 100, 100, 800 } };
        public static int[,] CycleTiming = new int[,] { { 2400, 2200 }, { 1100, 900 }, { 1000, 800 }, { 900, 700 }, { 800, 600 }, { 700, 500 }, { 600, 400 }, { 500, 300 }, { 400, 200 }, { 300, 100 } };
        public static int[] WaveTiming = new int[] { 300, 250, 205, 165, 130, 100, 75, 55, 40, 30 };
        public static int[] StarSlideTiming = new int[] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };
        public static int[] MeteorTiming = new int[] { 150, 130, 110, 90, 70, 50, 35, 20, 15, 10 };
        public static int[] ShakingTiming = new int[] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };
        public static int[] ExplodeTiming = new int[] { 1800, 1600, 1400, 1200, 1000, 800, 700, 600, 500, 400 };
        public static int[] RecoverTiming = new int[] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };
        public static int[] DoubleMeteorTiming = new int[] { 150, 130, 110, 90, 70, 50, 35, 20, 15, 10 };
        public static int[] ColorStackTiming = new int[] { 230, 185, 145, 110, 80, 55, 35, 20, 15, 10 };
        public static int[] ColorRainTiming = new int[] { 140, 125, 110, 95, 80, 70, 60, 50, 40, 30 }; //2019.11.28 add
        public static bool bSpXmlLoaded2 = false;
        static string spXml2 = "";
        static string cfg_xml = "";

        /// <summary>
        /// Show loop for strip 2: fetches the shared display buffer, outputs it, pauses 25 ms, and
        /// returns as soon as bSetDigitalMode_2 is cleared.
        /// </summary>
        void show_frame_thread2(object _obj)
        {
            ModeParam obj = (ModeParam)_obj;
            byte[] led_values = new byte[8];
            byte[] buff = new byte[STRIP2_MAX_DATA_BYTES];
            while (true)
            {
                if (bSetDigitalMode_2 == false)
                    return;
                
                // Selector 0 here pairs with the selector-1 call in udpate_frame_thread2; buff is
                // sized to STRIP2_MAX_DATA_BYTES to take the strip's data through the ref
                // argument.
                access_display_buffer2(0, led_values, ref buff);
                DStrip2_Out_LED(buff);

                // The predicate is never true, so SpinUntil just waits out its 25 ms timeout,
                // giving at most about 40 frames per second.
                System.Threading.SpinWait.SpinUntil(() => { return false; }, 25);
            }
        }

        /// <summary>
        /// Update loop for strip 2: wave-style modes advance wave data, and every other mode plays
        /// the lstDLedScene2 frames in a circle, each pass waiting the delay worked out from
        /// obj.speed.
        /// </summary>
        void udpate_frame_thread2(object _obj)
        {
            ModeParam obj = (ModeParam)_obj;
            int wait;
            int k = 0;
            byte[] led_values = new byte[8];

            // For CPU_Stretching and Wave the speed is spread over the wave's steps; speed 600
            // with wStep 20 gives 30 ms per step. A zero wStep ends the thread before the integer
            // division could throw.
            if (obj.mode == RgbCommon.LMode_8297.CPU_Stretching || obj.mode == RgbCommon.LMode_8297.Wave)
            {
                if (DStrip2_WavObj.wStep == 0) return;
                wait = obj.speed / DStrip2_WavObj.wStep;
            }
            else
            {
                // Other modes wait the full speed value, in milliseconds, between scene frames.
                wait = obj.speed;
            }

            while (true)
            {
                if (bSetDigitalMode_2 == false) break;
                
                if (obj.mode == RgbCommon.LMode_8297.CPU_Stretching || obj.mode == RgbCommon.LMode_8297.Wave)
                    CopyWaveData(SEL_DSTRIP.S3);
                else
                {

                    // Checked on every pass, so an emptied list logs and ends this thread, while
                    // the show thread keeps running on its own flag.
                    if (lstDLedScene2.Count == 0)
                    {
                        LogFile.wrLog("[err_167]: udpate_frame_thread2(), lstDLedScene2.Count == 0");
                        return;
                    }
                    // k wraps to 0 after the last frame; with three frames it runs 0, 1, 2, 0, and
                    // so on.
                    byte[] buff = lstDLedScene2[k];
                    access_display_buffer2(1, buff, ref led_values);
                    if (k < lstDLedScene2.Count - 1)
                        k++;
                    else
                        k = 0;
                }

                System.Threading.SpinWait.SpinUntil(() => { return false; }, wait);
            }
        }

        /// <summary>
        /// Show loop for strip 3, the same as show_frame_thread2 but with strip 3's buffer, flag
        /// and output.
        /// </summary>
        void show_frame_thread3(object _obj)
        {
            ModeParam obj = (ModeParam)_obj;
            byte[] led_values = new byte[8];
            byte[] buff = new byte[STRIP3_MAX_DATA_BYTES];
            while (true)
            {
                if (bSetDigitalMode_3 == false)
                    return;

                access_display_buffer3(0, led_values, ref buff);
                DStrip3_Out_LED(buff);

                System.Threading.SpinWait.SpinUntil(() => { return false; }, 25);
            }
        }

        /// <summary>
        /// Update loop for strip 3, the same as udpate_frame_thread2 but with DStrip3_WavObj,
        /// lstDLedScene3 and SEL_DSTRIP.S4.
        /// </summary>
        void udpate_frame_thread3(object _obj)
        {
            ModeParam obj = (ModeParam)_obj;
            int wait;
            int k = 0;
            byte[] led_values = new byte[8];

            if (obj.mode == RgbCommon.LMode_8297.CPU_Stretching || obj.mode == RgbCommon.LMode_8297.Wave)
            {
                if (DStrip3_WavObj.wStep == 0) return;
                wait = obj.speed / DStrip3_WavObj.wStep;
            }
            else
            {
                wait = obj.speed;
            }

            while (true)
            {
                if (bSetDigitalMode_3 == false) break;
                
                if (obj.mode == RgbCommon.LMode_8297.CPU_Stretching || obj.mode == RgbCommon.LMode_8297.Wave)
                    CopyWaveData(SEL_DSTRIP.S4);
                else
                {

                    if (lstDLedScene3.Count == 0)
                    {
                        LogFile.wrLog("[err_168]: udpate_frame_thread3(), lstDLedScene3.Count == 0");
                        return;
                    }
                    byte[] buff = lstDLedScene3[k];
                    access_display_buffer3(1, buff, ref led_values);
                    if (k < lstDLedScene3.Count - 1)
                        k++;
                    else
                        k = 0;
                }

                System.Threading.SpinWait.SpinUntil(() => { return false; }, wait);
            }
        }


        /// <summary>
        /// Show loop for strip 4, the same as show_frame_thread2 but with strip 4's buffer, flag
        /// and output.
        /// </summary>
        void show_frame_thread4(object _obj)
        {
            ModeParam obj = (ModeParam)_obj;
            byte[] led_values = new byte[8];
            byte[] buff = new byte[STRIP4_MAX_DATA_BYTES];
            while (true)
            {
                if (bSetDigitalMode_4 == false)
                    return;

                access_display_buffer4(0, led_values, ref buff);
                DStrip4_Out_LED(buff);

                System.Threading.SpinWait.SpinUntil(() => { return false; }, 25);
            }
        }

        /// <summary>
        /// Update loop for strip 4, the same as udpate_frame_thread2 but with DStrip4_WavObj,
        /// lstDLedScene4 and SEL_DSTRIP.S5.
        /// </summary>
        void udpate_frame_thread4(object _obj)
        {
            ModeParam obj = (ModeParam)_obj;
            int wait;
            int k = 0;
            byte[] led_values = new byte[8];

            if (obj.mode == RgbCommon.LMode_8297.CPU_Stretching || obj.mode == RgbCommon.LMode_8297.Wave)
            {
                if (DStrip4_WavObj.wStep == 0) return;
                wait = obj.speed / DStrip4_WavObj.wStep;
            }
            else
            {
                wait = obj.speed;
            }

            while (true)
            {
                if (bSetDigitalMode_4 == false) break;
                
                if (obj.mode == RgbCommon.LMode_8297.CPU_Stretching || obj.mode == RgbCommon.LMode_8297.Wave)
                    CopyWaveData(SEL_DSTRIP.S5);
                else
                {

                    if (lstDLedScene4.Count == 0)
                    {
                        LogFile.wrLog("[err_308]: udpate_frame_thread4(), lstDLedScene4.Count == 0");
                        return;
                    }
                    byte[] buff = lstDLedScene4[k];
                    access_display_buffer4(1, buff, ref led_values);
                    if (k < lstDLedScene4.Count - 1)
                        k++;
                    else
                        k = 0;
                }

                System.Threading.SpinWait.SpinUntil(() => { return false; }, wait);
            }
        }

        #region Function
        /// <summary>
        /// Unpacks a 32-bit value into a Color; each byte cast keeps only the low 8 bits of its
        /// shift.
        /// </summary>
        Color UIntToColor(uint _uColor)
        {
           
            byte red = (byte)(_uColor >> 24);
            byte green = (byte)(_uColor >> 16);
            byte blue = (byte)(_uColor >> 8);
            byte alpha = (byte)(_uColor & 0xFF);

            // Color.FromArgb takes alpha first, so the result is A = bits 31–24, R = 23–16, G =
            // 15–8, B = 7–0, the layout Color.ToArgb produces; 0x11223344 gives A 0x11, R 0x22, G
            // 0x33, B 0x44.
            return Color.FromArgb(red, green, blue, alpha);
        }

        #endregion

        #region Thread
        /// <summary>
        /// Drives four zones from DStrip1_WavObj: each pass takes four colours, writes each one to
        /// its own zone, calls Apply, then waits the given number of milliseconds.
        /// </summary>
        void swave_mode1_thread(object _obj)
        {
            int wait = ((int)_obj);
            int _real_divis = 4; // 0~2: Ouputs, 3: CPU Stretching
            Color[] c = new Color[4];

            // setting_data is a shared field; mode, brightness and time base are set once here,
            // and the loop rewrites only zone and colour before each write_to_mcu call.
            setting_data.Mode_Sel = (byte)RgbCommon.LMode_8297.SceneWave;
            setting_data.MaxBrightness = 100; //2020.09.04  modify                
            setting_data.wTime_base0 = 0;
            ClearIT8297Parameter(4);
            while (true)
            {
                DStrip1_WavObj.GetColorArray(4, ref c);
                for (int i = 0; i < 4; i++)
                {
                    // Math.Pow(2, i) gives a one-hot zone bit: 1, 2, 4 and 8 for i = 0 to 3.
                    setting_data.Zone_Sel0 = (uint)Math.Pow(2, i);
                    setting_data.dwColor0 = (uint)c[i].ToArgb();
                    write_to_mcu(i);
                }

                // Apply(-1) runs once per pass, after all four zone writes.
                Apply(-1);
                System.Threading.SpinWait.SpinUntil(() => { return false; }, wait);
            }
        }
        #endregion



        /// <summary>
        /// Paints every LED of strip 0 with one colour; any other strip value returns without doing
        /// anything.
        /// </summary>
        void FillColor(int strip, Color _c)
        {
            if (strip == 0)
            {
                // Rejects a buffer too small for one LED's three bytes; the loop below still needs
                // 3 × STRIP0_MAX_LED_COUNT bytes.
                if (strip0_display_buff.Length < 3) return;

                // The colour object is built with strip 0's calibration, and the same three bytes
                // are copied for each LED, with k moving 3 bytes per LED.
                myColorObj obj = new myColorObj( _c, Cal_For_DStrip0 );
                int i = 0;
                int k = 0;

                while (i < STRIP0_MAX_LED_COUNT)
                {
                    Array.Copy(obj.GetArray(), 0, strip0_display_buff, k, 3); // led.array 
                    i++;
                    k += 3;
                } 
                return;
            }           
        }

        /// <summary>
        /// Resets digital strip 1 to 5, which maps to output OUTn and buffer strip(n-1). It enables
        /// the output and calls SetDLedOutputCount1 with 4 in that strip's slot and -1 in the
        /// others. It then replaces the display buffer with a new zero-filled array; any other
        /// value does nothing.
        /// </summary>
        void clear_dstrip_for_dc(int selStrip)
        {
            switch(selStrip)
            {
                case 1:
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT1, true);
                    SetDLedOutputCount1(4, -1, -1, -1, -1);
                    strip0_display_buff = new byte[STRIP0_MAX_LED_COUNT * (int)COLOR_BYTE.BYTE_PER_LED];
                    // times and iLed split the buffer into whole 57-byte chunks and a remainder; a
                    // 300-byte buffer gives times 5 and iLed 15.
                    times1 = strip0_display_buff.Length / 57;
                    iLed1 = strip0_display_buff.Length % 57;
                    break;
                case 2:
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT2, true);
                    SetDLedOutputCount1(-1, 4, -1, -1, -1);
                    strip1_display_buff = new byte[STRIP1_MAX_LED_COUNT * (int)COLOR_BYTE.BYTE_PER_LED];
                    times2 = strip1_display_buff.Length / 57;
                    iLed2 = strip1_display_buff.Length % 57;
                    break;
                case 3:
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT3, true);
                    SetDLedOutputCount1(-1, -1, 4, -1, -1);
                    strip2_display_buff = new byte[STRIP2_MAX_LED_COUNT * (int)COLOR_BYTE.BYTE_PER_LED];
                    times3 = strip2_display_buff.Length / 57;
                    iLed3 = strip2_display_buff.Length % 57;
                    break;
                case 4:
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT4, true);
                    SetDLedOutputCount1(-1, -1, -1, 4, -1);
                    strip3_display_buff = new byte[STRIP3_MAX_LED_COUNT * (int)COLOR_BYTE.BYTE_PER_LED];
                    times4 = strip3_display_buff.Length / 57;
                    iLed4 = strip3_display_buff.Length % 57;
                    break;
                case 5:
                    Enable_DLedStripCtrl(RGB_8297_StripSel.OUT5, true);
                    SetDLedOutputCount1(-1, -1, -1, -1, 4);
                    strip4_display_buff = new byte[STRIP4_MAX_LED_COUNT * (int)COLOR_BYTE.BYTE_PER_LED];
                    times5 = strip4_display_buff.Length / 57;
                    iLed5 = strip4_display_buff.Length % 57;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps a pattern type to a controller mode; Off and Static both become Static (ScenesTask
        /// passes colour 0 for Off), and any unlisted pattern gives None.
        /// </summary>
        RgbCommon.LMode_8297 TransferToLMode8297(RgbCommon.PatternType _pt)
        {
            switch (_pt)
            {
                //-------------Static----------------
                case RgbCommon.PatternType.Off:
                    return RgbCommon.LMode_8297.Static;
                case RgbCommon.PatternType.Static:
                    return RgbCommon.LMode_8297.Static;
                case RgbCommon.PatternType.Breathing:
                    return RgbCommon.LMode_8297.Breathing;
                //-------------Wave----------------
                case RgbCommon.PatternType.Wave:
                    return RgbCommon.LMode_8297.Wave;
                //-------------ColorCycle----------------
                case RgbCommon.PatternType.ColorCycle:
                    return RgbCommon.LMode_8297.ColorCycle;
                //-------------Velocity----------------
                case RgbCommon.PatternType.Velocity:
                    return RgbCommon.LMode_8297.Velocity;
                //-------------CPU_Stretching----------------
                case RgbCommon.PatternType.CommonMode3:
                    return RgbCommon.LMode_8297.CPU_Stretching;
                //-------------Music_ColorMode (for single color test) 2020.03.02----------------
                case RgbCommon.PatternType.Music_ColorMode:
                    return RgbCommon.LMode_8297.Music_ColorMode;
                //-------------Rhythm, 2020.10.07, Add -----------
                case RgbCommon.PatternType.RunningRhythm1:
                    return RgbCommon.LMode_8297.Rhythm;
                //-------------2020.10.29, Add -----------
                case RgbCommon.PatternType.Star:
                    return RgbCommon.LMode_8297.Star;
                //-------------2020.10.30, Add -----------
                case RgbCommon.PatternType.Meteor:
                    return RgbCommon.LMode_8297.Meteor;
                //-------------2020.10.30, Add -----------
                case RgbCommon.PatternType.DoubleMeteor:
                    return RgbCommon.LMode_8297.DoubleMeteor;
                //-------------2020.10.30, Add -----------
                case RgbCommon.PatternType.ColorWave:
                    return RgbCommon.LMode_8297.ColorWave;
                //-------------2020.10.30, Add -----------
                case RgbCommon.PatternType.Flash:
                    return RgbCommon.LMode_8297.Flash;
                default:
                    return RgbCommon.LMode_8297.None;
            }
        }

        /// <summary>
        /// Runs SceneTasks on a thread-pool task, so the caller does not block while it waits for
        /// all zones.
        /// </summary>
        void StartSceneTasks()
        {
            System.Threading.Tasks.Task.Factory.StartNew( ()=>{
                SceneTasks();
            } );
        }

        void SceneTasks()
        {
            ConcurrentBag<Task> tasks = new ConcurrentBag<Task>();
            // A fresh token source for each run; ScenesTask polls cts.Token, so it must stay alive
            // until WaitAll returns, which is why disposal comes after it.
            cts = new CancellationTokenSource();
            //---------S1------------
            if (scenObj.lstScnData.Count == 0)
                scenObj.LoadScenesData();

            // With no zones no task starts, and the method returns with bSceneRunning unchanged.
            if (lstRunScnZones.Count == 0)
                return;

            foreach(int _zone in lstRunScnZones)
            {
                // Since C# 5 the foreach variable is new in each iteration, so every task gets its
                // own zone number.
                Task tFan = Task.Factory.StartNew( ()=>{ 
                    ScenesTask(_zone); 
                }, cts.Token);

                tasks.Add(tFan);
            }

            bSceneRunning = true;
            try
            {
                // WaitAll throws AggregateException if a task was cancelled before it started,
                // through the token given to StartNew, or if a task faults; both cases are logged
                // as cancellation.
                Task.WaitAll(tasks.ToArray());
            }
            catch (AggregateException)
            {
                LogFile.wrLog("[msg_873]: SceneTasks(), scene tasks ended by cancellation");
            }
            bSceneRunning = false;
            cts.Dispose();
            cts = null;
        }

        /// <summary>
        /// Plays one zone's scene list in a loop until cancelled. _real_divis is the zone given to
        /// SetLedEffect, while scene data is looked up by _led_divis, which adds 3 under MixType1
        /// or IT82950 control; zone 0 then reads scene set 3.
        /// </summary>
        void ScenesTask(int _real_divis)
        {
            int wait = 0;
            int k = 0;  //index of scenes
            bool bCanceled = false;

            int _led_divis;
            if (LedCtrlBy == LED_CTRL_BY.MixType1 || LedCtrlBy == LED_CTRL_BY.IT82950)
                _led_divis = _real_divis + 3;  // D.LED: 3~5
            else
                _led_divis = _real_divis; // 2019.12.13, Change from "_real_divis+2" to "_real_divis" because I don't know why "+2" will fail.

            List<RgbCommon.ScenesData_v2> lstScnD = scenObj.GetScenData(_led_divis);
            if (lstScnD == null)
            {
                LogFile.wrLog("[err_441]: ScenesTask(), Get scene data fail, zone = " + _real_divis.ToString());
                return;
            }

            while (!bCanceled)
            {
                // Each scene supplies mode, duration, colour, speed level and brightness level; an
                // Off scene forces colour 0.
                RgbCommon.PatternType _ptMode = (RgbCommon.PatternType)lstScnD[k].scnMode;
                wait = lstScnD[k].scnTime * 2; //unit = 1sec
                int _col = (_ptMode == RgbCommon.PatternType.Off)? 0: lstScnD[k].scnColor;
                int speed = lstScnD[k].scnSpLv;
                int bright = lstScnD[k].scnBriLv;

                SetLedEffect(TransferToLMode8297(_ptMode), 
                        _col, 
                        speed, 
                        bright, _real_divis, true);

                // The scene time is counted in 500 ms slices, so a cancel request is seen within
                // about half a second; scnTime 3 gives wait 6, six slices, about 3 s.
                while (wait > 0)
                {
                    if (cts.Token.IsCancellationRequested)
                    {
                        LogFile.wrLog(string.Format("<<<<<<<<<< [msg_871]: ScenesTask for Divison_{0} break >>>>>>>>>>", _real_divis));
                        bCanceled = true;
                        break;
                    }

                    System.Threading.SpinWait.SpinUntil(() => { return false; }, 500); //unit_ms
                    wait--;
                }

                if (bCanceled)
                    break;

                // k wraps after index 5, so indices 0 to 5 of lstScnD play in turn, whatever the
                // list's length.
                if (k < 5)
                    k++;
                else
                    k = 0;
            }

            LogFile.wrLog(string.Format("<<<<<<<<<< [msg_872]: ScenesTask for Divison_{0} finished >>>>>>>>>>", _real_divis));
        }
        /// <summary>
        /// Calls SetDLedOutputCount(2) if any of the five strips' maximum LED counts differs from
        /// 256; when all five are 256 it does nothing.
        /// </summary>
        void ChkOutLedLengthForGen1v2()
        {
            if (STRIP0_MAX_LED_COUNT != 256 ||
                STRIP1_MAX_LED_COUNT != 256 ||
                STRIP2_MAX_LED_COUNT != 256 ||
                STRIP3_MAX_LED_COUNT != 256 ||
                STRIP4_MAX_LED_COUNT != 256)
                SetDLedOutputCount(2);
        }
    }
}
