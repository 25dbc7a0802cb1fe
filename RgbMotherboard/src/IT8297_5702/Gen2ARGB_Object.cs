/*
 * Drives one addressable LED header on a HID lighting controller by sending 64-byte reports that
 * carry raw colour bytes. effct_tasks reads the header's JSON configuration and starts one
 * effect_task per LED group, plus one show_eff_task. Each effect_task renders frames for its
 * group's sections into the shared eff_buffer under a lock. show_eff_task copies eff_buffer into
 * out_buffer about every 25 ms and sends it in 57-byte slices. Callers set the device handle and
 * buffer size before StartAdvEffect, and call stop_tasks to cancel the shared token and block
 * until every task has returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using RgbCommon;

namespace RgbMotherboard.IT8297_5702
{
    /// <summary>
    /// Holds the device identity, the two colour buffers and the cancellation source shared by
    /// every effect and show task started from effct_tasks.
    /// </summary>
    class Gen2ARGB_Object
    {
        /// <summary>
        /// The vendor ID is fixed, and m_pid is passed next to it on every write so the HID layer
        /// can address the controller.
        /// </summary>
        const UInt16 m_vid = 0x048D;
        /// <summary>
        /// Keeps 0x5702 unless the constructor picks another product ID for the controller type.
        /// </summary>
        UInt16 m_pid = 0x5702;//0x5702/0x5711

        /// <summary>
        /// Stays -1 until SetMcuHandle is called, and is cast to a byte on every write.
        /// </summary>
        int devHandle = -1;
        /// <summary>
        /// One 64-byte report buffer reused for every report in show_effect, so each report is
        /// cleared before it is filled.
        /// </summary>
        byte[] ary = new byte[uFeatureLength];

        /// <summary>
        /// Not read by any method shown here.
        /// </summary>
        const UInt16 devUp = 0xFF89;            // device page #
        const UInt16 uFeatureLength = 0x40;    // length
        const byte m_reportId = 0xCC;  //204

        /// <summary>
        /// Snapshot that is actually sent. It is refreshed only from eff_buffer through
        /// copy_to_out_buffer, or zeroed by TurnOffStrip.
        /// </summary>
        byte[] out_buffer; //仕様圖定義的 Data Buff  /LED. Data
        /// <summary>
        /// Working frame written by the effect tasks. Each task writes only the byte ranges of its
        /// own sections, so several groups can share one strip.
        /// </summary>
        byte[] eff_buffer; //用來存放Effect data

        /// <summary>
        /// Three bytes per LED, and 0 until SetBufferSize runs, which TurnOffStrip checks.
        /// </summary>
        int buf_size = 0;
        /// <summary>
        /// Number of full 57-byte reports per frame. iLed3 is the byte count of the one final
        /// report.
        /// </summary>
        int times3 = 0;
        int iLed3 = 0;
        LED_Strip strip;

        #region >>> for MB effects generation <<<
        /*************************************************************
        * MB Effect Generation 
        *************************************************************/
        //每一等級的timing皆為兩個動作的周期: 分別存放在兩個 column
        int[,] PluseTiming = new int[,]{
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            {1600,          1600,       200},   //將 2500 調整為 1600, 讓increase 至最大的 period 拉長
            {1400,          1400,       150},
            {1200,          1200,       100},
            {1000,          1000,       50},
            {800,           800,        0},
        };
        /// <summary>
        /// Indexed by iSpLv 0..4. Column 0 is the on time and the first part of the off time, and
        /// column 1 is extra off time. Level 0 gives 100 ms on and 100 + 1200 ms off.
        /// </summary>
        int[,] FlashTiming = new int[,]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            {100,           1200},
            {100,           1000},
            {100,           800},
            {100,           600},
            {100,           400},
        };
        /// <summary>
        /// Same layout as FlashTiming, but read by DblFlash. Column 0 is each on and off phase of
        /// the two blinks, and column 1 is the pause after the pair.
        /// </summary>
        int[,] DFlashTiming = new int[,]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            {150,           1200},
            {150,           1000},
            {150,           800},
            {150,           600},
            {150,           400},
        };
        /// <summary>
        /// Column 1 is the delay after most Cycle frames. Column 0 minus column 1 is the delay
        /// after frames whose counter is a multiple of 30. Level 0 gives 250 ms and 450 - 250 = 200
        /// ms.
        /// </summary>
        int[,] CycleTiming = new int[,]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            {450,           250},
            {400,           200},
            {350,           150},
            {300,           100},
            {250,           50},
        };
        /// <summary>
        /// Single-column tables like this one hold the delay in milliseconds after each frame,
        /// indexed by iSpLv. Any iSpLv outside 0..4 throws IndexOutOfRangeException in effect_task.
        /// </summary>
        int[] WaveTiming = new int[]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            //每一秒在32顆燈上移動約30幀
            110,        //  1 / (110 / 1000) => 9.090 幀
            90,         //  1 / (90 / 1000) =>  11.111 幀
            70,         //  1 / (70 / 1000) =>  14.285 幀
            50,         //  1 / (50 / 1000) =>  20.000 幀
            30          //  1 / (30 / 1000) =>  33.333 幀
        };
        int[] StarSlideTiming = new int[]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            110,        //  1 / (110 / 1000) => 9.090 幀
            90,         //  1 / (90 / 1000) =>  11.111 幀
            70,         //  1 / (70 / 1000) =>  14.285 幀
            50,         //  1 / (50 / 1000) =>  20.000 幀
            30          //  1 / (30 / 1000) =>  33.333 幀
        };
        int[] MeteorTiming = new int[]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            110,        //  1 / (110 / 1000) => 9.090 幀
            90,         //  1 / (90 / 1000) =>  11.111 幀
            70,         //  1 / (70 / 1000) =>  14.285 幀
            50,         //  1 / (50 / 1000) =>  20.000 幀
            30          //  1 / (30 / 1000) =>  33.333 幀
        };
        int[] ShakingTiming = new int[]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            110,        //  1 / (110 / 1000) => 9.090 幀
            90,         //  1 / (90 / 1000) =>  11.111 幀
            70,         //  1 / (70 / 1000) =>  14.285 幀
            50,         //  1 / (50 / 1000) =>  20.000 幀
            30          //  1 / (30 / 1000) =>  33.333 幀
        };
        int[] ExplodeTiming = new int[]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            110,        //  1 / (110 / 1000) => 9.090 幀
            90,         //  1 / (90 / 1000) =>  11.111 幀
            70,         //  1 / (70 / 1000) =>  14.285 幀
            50,         //  1 / (50 / 1000) =>  20.000 幀
            30          //  1 / (30 / 1000) =>  33.333 幀
        };
        int[] RecoverTiming = new int[]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            110,        //  1 / (110 / 1000) => 9.090 幀
            90,         //  1 / (90 / 1000) =>  11.111 幀
            70,         //  1 / (70 / 1000) =>  14.285 幀
            50,         //  1 / (50 / 1000) =>  20.000 幀
            30          //  1 / (30 / 1000) =>  33.333 幀
        };
        int[] DoubleMeteorTiming = new int[]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            110,        //  1 / (110 / 1000) => 9.090 幀
            90,         //  1 / (90 / 1000) =>  11.111 幀
            70,         //  1 / (70 / 1000) =>  14.285 幀
            50,         //  1 / (50 / 1000) =>  20.000 幀
            30          //  1 / (30 / 1000) =>  33.333 幀
        };
        /// <summary>
        /// Read only by ColorStack, and only as the pause after a frame that threw.
        /// </summary>
        int[] ColorStackTiming = new int[]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            110,        //  1 / (110 / 1000) => 9.090 幀
            90,         //  1 / (90 / 1000) =>  11.111 幀
            70,         //  1 / (70 / 1000) =>  14.285 幀
            50,         //  1 / (50 / 1000) =>  20.000 幀
            30          //  1 / (30 / 1000) =>  33.333 幀
        };
        /// <summary>
        /// Shifted one level slower than the other frame tables: level 0 waits 130 ms rather than
        /// 110 ms.
        /// </summary>
        int[] ColorRainTiming = new int[]
        {
            //LV_1 0x10    LV_2 0x20    LV_3 0x40    LV_4 0x60    LV_5 0x80    For update timing
            130,        //  1 / ( 130 / 1000) = > 8 幀
            110,        //  1 / ( 110 / 1000) = > 9 幀
            90,         //  1 / (90 / 1000) =>  11.111 幀
            70,         //  1 / (70 / 1000) =>  14.285 幀
            50          //  1 / (50 / 1000) =>  20.000 幀
        };

        /// <summary>
        /// Kept as a field. Each Wave group in effect_task builds its own WaveObject rather than
        /// sharing this one.
        /// </summary>
        WaveObject waveObj = new WaveObject();
        #endregion

        /// <summary>
        /// Guards eff_buffer so a whole copy_to_eff_buffer write and the snapshot into out_buffer
        /// never interleave.
        /// </summary>
        object access_eff_buffer_token = new object();

        /// <summary>
        /// Passed into every colour helper, so calibration set before StartAdvEffect affects every
        /// colour rendered afterwards.
        /// </summary>
        RGBCalibration rGBCalibration;

        /// <summary>
        /// Replaced by the deserialized configuration on each effct_tasks run.
        /// </summary>
        private ARGB20EffCfg aRGB20EffCfg = new ARGB20EffCfg();
        private List<LedGroupInfo> ledGroupInfos = new List<LedGroupInfo>();
        /// <summary>
        /// Created at the start of each effct_tasks run and disposed and set to null when all its
        /// tasks end. Effect loops poll it to stop.
        /// </summary>
        private CancellationTokenSource cts1;
        /// <summary>
        /// Set true only after all tasks have been started, and false once Task.WaitAll returns.
        /// stop_tasks polls it.
        /// </summary>
        public bool bTasksRunning { get; private set; }
        /// <summary>
        /// When true, effct_tasks resizes the buffers from the configuration's totalLEDs instead of
        /// relying on an earlier SetBufferSize call.
        /// </summary>
        public bool bRunGen1v2 { get; set; }

        public Gen2ARGB_Object(LED_Strip _Strip, LED_CTRL_BY _CTRL_BY)
        {
            // MixType1 and IT82950 share product ID 0x8950, IT5711 uses 0x5711, and any other
            // controller type keeps the 0x5702 default.
            switch (_CTRL_BY)
            {
                case LED_CTRL_BY.MixType1:
                case LED_CTRL_BY.IT82950:
                    m_pid = 0x8950;//0x8910/0x8920/0x8930/0x8950
                    break;
                case LED_CTRL_BY.IT5711:
                    m_pid = 0x5711;//0x5702/0x5711;
                    break;
            }

            strip = _Strip;
            bTasksRunning = false;
        }

        //用於封裝內部設定 mcu handle
        public void SetMcuHandle(int hMcu)
        {
            // Stored as an int but truncated to a byte when passed to WriteDataToDevice.
            devHandle = hMcu;
        }

        //用於封裝需要設定 Data Buff Size
        public void SetBufferSize(int num_of_leds)
        {
            // buf_size is stored even when the early return skips allocation, so a count of 0
            // leaves buf_size 0 and TurnOffStrip returns at once.
            buf_size = num_of_leds * 3;

            // Below one LED no buffers are allocated. out_buffer and eff_buffer then keep their
            // previous arrays, or stay null if never set.
            if (buf_size < 3) return;

            out_buffer = new byte[buf_size];
            eff_buffer = new byte[buf_size];

            // Splits the frame into 57-byte reports. 40 LEDs give 120 bytes, so times3 = 2 full
            // reports (114 bytes) and iLed3 = 6 bytes in the last report.
            times3 = buf_size / 57;     //need send n times
            iLed3 = (buf_size % 57);    //the last times need to send
        }

        public int GetBufferSize()
        {
            return buf_size;
        }

        /// <summary>
        /// Copies each channel into the rGBCalibration field. Colour objects built later read it,
        /// but ones already built in running effect tasks keep the value they were given.
        /// </summary>
        public void SetCalibrationValue(RGBCalibration _rgbCal)
        {
            rGBCalibration.R = _rgbCal.R;
            rGBCalibration.G = _rgbCal.G;
            rGBCalibration.B = _rgbCal.B;
        }

        /// <summary>
        /// Returns at once. effct_tasks runs on a pool thread and blocks there in Task.WaitAll
        /// until the effect tasks end.
        /// </summary>
        public void StartAdvEffect()
        {
            Task.Factory.StartNew(() =>
            {
                effct_tasks();
            });
        }

        public void stop_tasks()        //停止所有 Task
        {
            // Does nothing if effct_tasks returned early or has not reached the point where it
            // sets bTasksRunning.
            if (bTasksRunning == true)
            {
                cts1.Cancel();
                LogFile.wrLog("%%%%%%% [msg_235]: cts1.Cancel() is called for ARGB 2.0 Tasks. %%%%%%%");
                // Blocks the caller in 200 ms waits until effct_tasks has seen every task finish
                // and cleared the flag. Any effect loop delay must end first, for example the 1200
                // ms Flash off time.
                while (bTasksRunning == true)
                {
                    SpinWait.SpinUntil(() => false, 200);
                }

                LogFile.wrLog("[msg_236]: ARGB 2.0 all Tasks had been stoped.");
            }
        }

        /// <summary>
        /// Zeroes only out_buffer and sends it once. A running show_eff_task overwrites it with
        /// eff_buffer on its next pass, so the strip stays dark only when the tasks are stopped.
        /// </summary>
        public void TurnOffStrip()          //關閉 Header 輸出
        {
            if (buf_size == 0) return;

            Array.Clear(out_buffer, 0, out_buffer.Length);

            show_effect();
        }

        /// <summary>
        /// Each report is laid out as report ID, strip number, 16-bit byte offset (low byte first),
        /// payload length, then up to 57 colour bytes, all in 64 bytes.
        /// </summary>
        private void show_effect()
        {
            int sn = 0;

            // 120 bytes gives reports at offsets 0 and 57 with length 0x39 (57), then the final
            // report at offset 114 carrying 6 bytes.
            for (int i = 0; i < times3; i++)
            {
                Array.Clear(ary, 0, ary.Length);
                ary[0] = m_reportId;
                ary[1] = (byte)strip;
                ary[2] = (byte)(sn & 0xFF);
                ary[3] = (byte)((sn >> 8) & 0xFF);
                ary[4] = 0x39;
                // Reads out_buffer at sn, so out_buffer must have been allocated by SetBufferSize
                // with at least times3 * 57 + iLed3 bytes.
                Array.Copy(out_buffer, sn, ary, 5, 57);

                InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, ary, (byte)uFeatureLength);
                sn += 57;   //57 = 64 - reportID - MSB_LED_Mask - LSBWord - Length - iTE_820XCmd 
            }

            // The last report is always sent. When the size is an exact multiple of 57, it carries
            // length 0 and no colour bytes.
            Array.Clear(ary, 0, ary.Length);
            ary[0] = m_reportId;
            ary[1] = (byte)strip;
            ary[2] = (byte)(sn & 0xFF);
            ary[3] = (byte)((sn >> 8) & 0xFF);
            ary[4] = (byte)iLed3;
            Array.Copy(out_buffer, sn, ary, 5, iLed3);

            InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, ary, (byte)uFeatureLength);
        }

        /// <summary>
        /// Snapshotting under the lock means a frame sent by show_effect never holds a
        /// half-finished copy_to_eff_buffer write.
        /// </summary>
        private void copy_to_out_buffer()
        {
            //just to be safe
            lock (access_eff_buffer_token)
                Array.Copy(eff_buffer, out_buffer, eff_buffer.Length);
        }

        /// <summary>
        /// Keeps resending the current frame even when no effect changes it, so Static and Off
        /// groups hold their colours after their tasks end. Each pass takes about 25 ms plus the
        /// time to send all reports.
        /// </summary>
        private void show_eff_task()
        {
            LogFile.wrLog("<<<<<<<<<< [msg_385]: show_eff_task is start >>>>>>>>>>");

            while (true)
            {
                // Checks the source rather than its Token, and exits only between whole frames,
                // after the current send finishes.
                if (cts1.IsCancellationRequested)
                {
                    break;
                }
                else
                {
                    copy_to_out_buffer();

                    show_effect();
                    SpinWait.SpinUntil(() => false, 25);
                }
            }

            LogFile.wrLog("<<<<<<<<<< [msg_386]: show_eff_task is terminated >>>>>>>>>>");
        }

        /// <summary>
        /// src_arry packs the group's sections back to back in list order. Each section is placed
        /// at start_sn * 3 in eff_buffer. Sections (start 10, length 5) and (start 30, length 2)
        /// map source bytes 0..14 to 30..44 and bytes 15..20 to 90..95.
        /// </summary>
        private void copy_to_eff_buffer(byte[] src_arry, List<SectionInfo> sectionInfos)
        {
            int mem_pos = 0;
            int copy_cnt_byte = 0;

            //just to be safe
            lock (access_eff_buffer_token)
            {
                foreach (var info in sectionInfos)
                {
                    copy_cnt_byte = (info.length) * 3;
                    Array.Copy(src_arry, mem_pos, eff_buffer, (info.start_sn * 3), copy_cnt_byte);
                    mem_pos += copy_cnt_byte;
                }
            }
        }

        /// <summary>
        /// Runs one group's effect until cancellation. Static and Off render a single frame and
        /// return, and unknown modes return at once. Every frame is written in the group's packed
        /// section order, so byte j*3 of bgr_bytes belongs to LED lstIndex[j].
        /// </summary>
        private void effect_task(LedGroupInfo ginfo)
        {
            int i = 0, sn = 0, j = 0;
            int totalLeds = 0;

            byte[] bgr_bytes;

            List<int> lstIndex = new List<int>();
            List<int> lstColorIdx = null;

            LogFile.wrLog($"<<<<<<<<<< [msg_85]: effect_task for Mode:{((PatternType)ginfo.iLedMode).ToString()} started >>>>>>>>>>");

            //get all index which describe the sectionnums, for example : 40-1:=39
            foreach (var sinfo in ginfo.lstSectionInfo)
            {
                // Builds the position-to-LED map. A section starting at 40 with length 3 adds 40,
                // 41, 42, and a length of 0 still adds its start number once.
                lstIndex.Add(sinfo.start_sn);
                sn = sinfo.start_sn;
                for (i = 1; i < sinfo.length; i++)
                {
                    lstIndex.Add(++sn);
                }

                totalLeds += sinfo.length;
            }

            // Sized from the sections' total length, matching exactly what copy_to_eff_buffer
            // consumes.
            bgr_bytes = new byte[totalLeds * 3];

            switch ((PatternType)ginfo.iLedMode)
            {
                case PatternType.Static:
                    byte[] adj_rgb_bytes = new byte[3];
                    List<myColorObj_v2> lstmyColorObj = new List<myColorObj_v2>();
                    lstColorIdx = new List<int>();

                    // Entry 0 is always the group's background colour, followed by one entry per
                    // exception colour in lstExpColor order.
                    myColorObj_v2 _myColorObj = new myColorObj_v2(Color.FromArgb(ginfo.iLedColor), ginfo.iBriLv, rGBCalibration);
                    lstmyColorObj.Add(_myColorObj);

                    //for specify Color
                    foreach (var expCol in ginfo.lstExpColor)
                    {
                        _myColorObj = new myColorObj_v2(Color.FromArgb(expCol.iColor), ginfo.iBriLv, rGBCalibration);
                        lstmyColorObj.Add(_myColorObj);
                        lstColorIdx.AddRange(expCol.lstSN);
                    }

                    //if there is color idx, do it first
                    for (i = 0; i < ginfo.lstExpColor.Count; i++)
                    {
                        // Takes the first object whose RGB_Val equals the exception colour. Entry
                        // 0 is searched first, so an exception colour equal to the background
                        // matches the background object.
                        foreach (var mycol in lstmyColorObj)
                        {
                            if (ginfo.lstExpColor[i].iColor == mycol.RGB_Val)
                            {
                                adj_rgb_bytes = mycol.GetApplyBriLvArray();
                                break;
                            }
                        }

                        //apply color to his leds
                        foreach (var idx in ginfo.lstExpColor[i].lstSN)
                        {
                            // An LED number listed in an exception but absent from this group's
                            // sections matches no position and is ignored.
                            for (j = 0; j < lstIndex.Count; j++)
                            {
                                if (idx == lstIndex[j])
                                    Array.Copy(adj_rgb_bytes, 0, bgr_bytes, (j * 3), 3);
                            }
                        }
                    }

                    adj_rgb_bytes = lstmyColorObj[0].GetApplyBriLvArray();

                    //fill up the blanked which has not set by expected color section.
                    if (lstColorIdx.Count == 0)
                    {
                        for (i = 0; i < bgr_bytes.Length; i += 3)
                        {
                            Array.Copy(adj_rgb_bytes, 0, bgr_bytes, i, 3);
                        }
                    }
                    else
                    {
                        // Background fills only positions whose LED number appears in no exception
                        // list, so exception colours written above are not overwritten.
                        for (i = 0; i < lstIndex.Count; i++)
                        {
                            if (lstColorIdx.Contains(lstIndex[i]) == false)
                                Array.Copy(adj_rgb_bytes, 0, bgr_bytes, (i * 3), 3);
                        }
                    }

                    // One write only; the task then ends, and show_eff_task keeps sending this
                    // frame.
                    copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);
                    break;
                case PatternType.Breath:
                    int dcr = 0;
                    int mapIdx = 0;

                    byte[] new_bgr_bytes = new byte[3];
                    List<myBreathObject> lstmyBreathObj = new List<myBreathObject>();

                    // Precomputes 20 full frames once. Playback only copies them, so the loop does
                    // no colour math.
                    List<byte[]> palette = new List<byte[]>(20);    //20 steps must be moved

                    // Column 0 is the time for a full ramp, split over the 20 steps. Level 0 waits
                    // 1600 / 20 = 80 ms per frame, then column 2 (200 ms) at each end of the ramp.
                    int delay1 = PluseTiming[ginfo.iSpLv, 0] / 20;      //LV_1 Fast         
                    int delay2 = PluseTiming[ginfo.iSpLv, 2];

                    for (i = 0; i < 20; i++)
                        palette.Add(new byte[totalLeds * 3]);

                    lstColorIdx = new List<int>();

                    //construct myBreathObject
                    lstmyBreathObj.Add(new myBreathObject(ginfo.iLedColor, rGBCalibration));  //指定的Background color

                    //for specify Color
                    foreach (var expCol in ginfo.lstExpColor)
                    {
                        lstmyBreathObj.Add(new myBreathObject(expCol.iColor, rGBCalibration));
                        lstColorIdx.AddRange(expCol.lstSN);
                    }

                    //if there is color idx, do it first
                    if (ginfo.lstExpColor.Count > 0)
                    {
                        for (i = 0; i < 20; i++)
                        {
                            int mapInternalIdx = 1;
                            //if there is color idx, do it first
                            foreach (var expCol in ginfo.lstExpColor)
                            {
                                // mapIdx is passed by reference to every GetNextColor call, for
                                // the exception objects and the background object alike, while
                                // building a frame.
                                new_bgr_bytes = lstmyBreathObj[mapInternalIdx].GetNextColor(ref mapIdx);

                                foreach (var idx in expCol.lstSN)
                                {
                                    for (j = 0; j < lstIndex.Count; j++)
                                    {
                                        if (idx == lstIndex[j])
                                            Array.Copy(new_bgr_bytes, 0, palette[i], (j * 3), 3);
                                    }
                                }

                                mapInternalIdx++;
                            }

                            new_bgr_bytes = lstmyBreathObj[0].GetNextColor(ref mapIdx);

                            //fill up the blanked which has not set by expected color section.
                            for (j = 0; j < lstIndex.Count; j++)
                            {
                                if (lstColorIdx.Contains(lstIndex[j]) == false)
                                    Array.Copy(new_bgr_bytes, 0, palette[i], (j * 3), 3);
                            }
                        }
                    }
                    else
                    {
                        for (i = 0; i < 20; i++)
                        {
                            new_bgr_bytes = lstmyBreathObj[0].GetNextColor(ref mapIdx);
                            for (j = 0; j < palette[i].Length; j += 3)
                            {
                                Array.Copy(new_bgr_bytes, 0, palette[i], j, 3);
                            }
                        }
                    }

                    // mapIdx is reused from here as the playback frame index, so it is reset to
                    // the first frame.
                    mapIdx = 0;

                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            // dcr 0 plays frames upward and dcr 1 plays them downward. This gives
                            // the order 0..19, 18..0, 1..19, and so on.
                            if (dcr == 0)
                            {
                                copy_to_eff_buffer(palette[mapIdx], ginfo.lstSectionInfo);

                                //調整速度
                                SpinWait.SpinUntil(() => false, delay1);
                                // Jumps to 18 rather than staying on 19, so the last frame is not
                                // shown twice. The extra delay2 wait holds it at the peak.
                                if (mapIdx == 19)
                                {
                                    dcr = 1;
                                    mapIdx = 18;
                                    SpinWait.SpinUntil(() => false, delay2);
                                }
                                else
                                {
                                    mapIdx++;
                                }
                            }
                            else
                            {
                                copy_to_eff_buffer(palette[mapIdx], ginfo.lstSectionInfo);
                                SpinWait.SpinUntil(() => false, delay1);
                                // Mirrors the top turn: the next frame is 1, and the dim frame 0
                                // is held for delay2.
                                if (mapIdx == 0)
                                {
                                    dcr = 0;
                                    mapIdx = 1;
                                    SpinWait.SpinUntil(() => false, delay2);
                                }
                                else
                                {
                                    mapIdx--;
                                }
                            }
                        }
                    }
                    break;
                case PatternType.Flash:
                    int wait1, wait2;
                    byte[] off_Adj_RGBs = new byte[3];
                    // Stays all zero, and is written for the off phase of each blink.
                    byte[] bgr_offbytes = new byte[totalLeds * 3];

                    List<myColorObj_v2> lstmyColorObj1 = new List<myColorObj_v2>();

                    // With wait1 equal to wait2 the on time equals the base off time, and wait3
                    // lengthens the gap. Level 0 gives 100 ms on and 1300 ms off, a 1400 ms
                    // period.
                    wait1 = wait2 = FlashTiming[ginfo.iSpLv, 0];      //wait1==wait2 for flash 
                    int wait3 = FlashTiming[ginfo.iSpLv, 1];

                    lstColorIdx = new List<int>();

                    myColorObj_v2 flash_Obj = new myColorObj_v2(Color.FromArgb(ginfo.iLedColor), ginfo.iBriLv, rGBCalibration);
                    lstmyColorObj1.Add(flash_Obj);

                    //for specify Color
                    foreach (var expCol in ginfo.lstExpColor)
                    {
                        flash_Obj = new myColorObj_v2(Color.FromArgb(expCol.iColor), ginfo.iBriLv, rGBCalibration);
                        lstmyColorObj1.Add(flash_Obj);
                        lstColorIdx.AddRange(expCol.lstSN);
                    }

                    //if there is color idx, do it first
                    for (i = 0; i < ginfo.lstExpColor.Count; i++)
                    {
                        foreach (var mycol in lstmyColorObj1)
                        {
                            if (ginfo.lstExpColor[i].iColor == mycol.RGB_Val)
                            {
                                off_Adj_RGBs = mycol.GetApplyBriLvArray();
                                break;
                            }
                        }

                        //apply color to his leds
                        foreach (var idx in ginfo.lstExpColor[i].lstSN)
                        {
                            for (j = 0; j < lstIndex.Count; j++)
                            {
                                if (idx == lstIndex[j])
                                    Array.Copy(off_Adj_RGBs, 0, bgr_bytes, (j * 3), 3);
                            }
                        }
                    }

                    off_Adj_RGBs = lstmyColorObj1[0].GetApplyBriLvArray();

                    //fill up the blanked which has not set by expected color section.
                    if (lstColorIdx.Count == 0)
                    {
                        for (i = 0; i < bgr_bytes.Length; i += 3)
                        {
                            Array.Copy(off_Adj_RGBs, 0, bgr_bytes, i, 3);
                        }
                    }
                    else
                    {
                        for (i = 0; i < lstIndex.Count; i++)
                        {
                            if (lstColorIdx.Contains(lstIndex[i]) == false)
                                Array.Copy(off_Adj_RGBs, 0, bgr_bytes, (i * 3), 3);
                        }
                    }

                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                            //調整速度
                            SpinWait.SpinUntil(() => false, wait1);

                            // The off frame covers the whole group, exception colours included.
                            copy_to_eff_buffer(bgr_offbytes, ginfo.lstSectionInfo);

                            //調整速度. 
                            SpinWait.SpinUntil(() => false, wait2 + wait3);
                        }
                    }
                    break;
                case PatternType.DblFlash:
                    int wait4, wait5, wait6;
                    byte[] _Adj_RGBs = new byte[3];
                    byte[] bgr_offbytes1 = new byte[totalLeds * 3];

                    List<myColorObj_v2> lstmyColorObj2 = new List<myColorObj_v2>();
                    // Each of the two blinks is wait4 on and wait5 off, then wait6 pauses. Level 0
                    // gives 150 + 150 + 150 + 150 + 1200 = 1800 ms per double blink.
                    wait4 = wait5 = DFlashTiming[ginfo.iSpLv, 0];      //wait1==wait2 for flash 
                    wait6 = DFlashTiming[ginfo.iSpLv, 1];

                    lstColorIdx = new List<int>();

                    myColorObj_v2 dflash_Obj = new myColorObj_v2(Color.FromArgb(ginfo.iLedColor), ginfo.iBriLv, rGBCalibration);
                    lstmyColorObj2.Add(dflash_Obj);

                    //for specify Color
                    foreach (var expCol in ginfo.lstExpColor)
                    {
                        dflash_Obj = new myColorObj_v2(Color.FromArgb(expCol.iColor), ginfo.iBriLv, rGBCalibration);
                        lstmyColorObj2.Add(dflash_Obj);
                        lstColorIdx.AddRange(expCol.lstSN);
                    }

                    //if there is color idx, do it first
                    for (i = 0; i < ginfo.lstExpColor.Count; i++)
                    {
                        foreach (var mycol in lstmyColorObj2)
                        {
                            if (ginfo.lstExpColor[i].iColor == mycol.RGB_Val)
                            {
                                _Adj_RGBs = mycol.GetApplyBriLvArray();
                                break;
                            }
                        }

                        //apply color to his leds
                        foreach (var idx in ginfo.lstExpColor[i].lstSN)
                        {
                            for (j = 0; j < lstIndex.Count; j++)
                            {
                                if (idx == lstIndex[j])
                                    Array.Copy(_Adj_RGBs, 0, bgr_bytes, (j * 3), 3);
                            }
                        }
                    }

                    _Adj_RGBs = lstmyColorObj2[0].GetApplyBriLvArray();

                    //fill up the blanked which has not set by expected color section.
                    if (lstColorIdx.Count == 0)
                    {
                        for (i = 0; i < bgr_bytes.Length; i += 3)
                        {
                            Array.Copy(_Adj_RGBs, 0, bgr_bytes, i, 3);
                        }
                    }
                    else
                    {
                        for (i = 0; i < lstIndex.Count; i++)
                        {
                            if (lstColorIdx.Contains(lstIndex[i]) == false)
                                Array.Copy(_Adj_RGBs, 0, bgr_bytes, (i * 3), 3);
                        }
                    }

                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            //dbl flash 組成為 flash x 2次
                            for (i = 0; i < 2; i++)
                            {
                                // Each pass of the two-iteration loop is one blink: the coloured
                                // frame, then the all-zero bgr_offbytes1 frame.
                                copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                                //調整速度
                                SpinWait.SpinUntil(() => false, wait4);

                                copy_to_eff_buffer(bgr_offbytes1, ginfo.lstSectionInfo);

                                //調整速度
                                SpinWait.SpinUntil(() => false, wait5);
                            }

                            //調整速度
                            SpinWait.SpinUntil(() => false, wait6);
                        }
                    }

                    break;
                case PatternType.Cycle:
                    int TimeOn, TimeOff;
                    int cycle_rgb_data = 0;

                    // Level 0 gives TimeOn 250 ms and TimeOff 450 - 250 = 200 ms.
                    TimeOn = CycleTiming[ginfo.iSpLv, 1];
                    TimeOff = CycleTiming[ginfo.iSpLv, 0] - CycleTiming[ginfo.iSpLv, 1];

                    int step;
                    // Faster levels advance the counter in bigger steps: 3 for levels 0-1, 5 for
                    // levels 2-3, 10 for level 4 and above. Each divides 360 exactly, so the reset
                    // to 0 below is always reached.
                    switch (ginfo.iSpLv)
                    {
                        case 0: //LV:1
                        case 1: //LV:2
                            step = 3;
                            break;
                        case 2: //LV:3
                        case 3: //LV:4
                            step = 5;
                            break;
                        default: //LV:5
                            step = 10;
                            break;
                    }

                    HSLObject hsl = new HSLObject();
                    // Brightness is passed as iBriLv * 2 + 1, so level 0 becomes 1 and level 2
                    // becomes 5.
                    hsl.Init_Obj(0, (uint)((ginfo.iBriLv * 2) + 1), step, rGBCalibration);
                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            // Every LED in the group gets the same three bytes. Exception colours
                            // are not used by this mode.
                            byte[] hsl_bytes_obj = hsl.GetColorArray();
                            for (i = 0; i < bgr_bytes.Length; i += 3)
                            {
                                Array.Copy(hsl_bytes_obj, 0, bgr_bytes, i, 3);
                            }

                            // After the copy, frames whose counter is a multiple of 30 wait
                            // TimeOff and the rest wait TimeOn. At counter 0 there is an extra 200
                            // ms. With step 3 this is every tenth frame, and with step 10 every
                            // third.
                            copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                            //使runtime cost 平均一些
                            if (cycle_rgb_data % 30 != 0)
                            {
                                SpinWait.SpinUntil(() => false, TimeOn);
                            }
                            else
                            {
                                SpinWait.SpinUntil(() => false, TimeOff);

                                if (cycle_rgb_data == 0)
                                    SpinWait.SpinUntil(() => false, 200);
                            }

                            // The counter runs 0, step, 2*step, ... and returns to 0 when it
                            // reaches 360. Step 3 gives 120 frames per round and step 10 gives 36.
                            cycle_rgb_data += step;

                            if (cycle_rgb_data == 360)
                                cycle_rgb_data = 0;
                        }
                    }
                    break;
                case PatternType.Wave:
                    int TimeOn1;
                    int part1_len, part2_len;

                    TimeOn1 = WaveTiming[ginfo.iSpLv];
                    // Counts 36-byte blocks, so the tiling below covers bgr_bytes exactly when
                    // GetWaveData1 returns 36 bytes. 40 LEDs (120 bytes) give 3 full copies (108
                    // bytes) and a 12-byte remainder.
                    part1_len = bgr_bytes.Length / 36;
                    part2_len = bgr_bytes.Length % 36;

                    WaveObject waveObj = new WaveObject();
                    // Builds a fresh object for this group, passing speed as iSpLv * 2 + 1, so
                    // each Wave group keeps its own state.
                    waveObj.Init_Data(ginfo.iBriLv, (ginfo.iSpLv * 2) + 1, 1, rGBCalibration);
                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            int j1 = 0;
                            byte[] wave_assembly_data = waveObj.GetWaveData1();
                            if (bgr_bytes.Length > wave_assembly_data.Length)
                            {
                                for (j = 0; j < part1_len; j++)
                                {
                                    Array.Copy(wave_assembly_data, 0, bgr_bytes, j1, wave_assembly_data.Length);
                                    j1 += wave_assembly_data.Length;
                                }
                                Array.Copy(wave_assembly_data, 0, bgr_bytes, j1, part2_len);
                            }
                            else
                            {
                                // When the group is no longer than the wave data, only its leading
                                // bytes are used.
                                Array.Copy(wave_assembly_data, 0, bgr_bytes, 0, bgr_bytes.Length);
                            }

                            copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                            SpinWait.SpinUntil(() => false, TimeOn1);
                        }
                    }

                    break;
                case PatternType.StarSlide:
                    int StarSlide_timing = StarSlideTiming[ginfo.iSpLv];

                    // The helper gets the frame length in bytes and the group settings. ArrayCopy
                    // fills bgr_bytes with the next frame each call, so the first frame is shown
                    // before the loop starts.
                    StarSlideData ssd = new StarSlideData(rGBCalibration, bgr_bytes.Length, ginfo);
                    ssd.ArrayCopy(bgr_bytes);
                    copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                    SpinWait.SpinUntil(() => false, StarSlide_timing);

                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            ssd.ArrayCopy(bgr_bytes);
                            copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                            SpinWait.SpinUntil(() => false, StarSlide_timing);
                        }
                    }

                    break;
                case PatternType.Meteor:
                    int meteor_timing = MeteorTiming[ginfo.iSpLv];

                    // Same frame-by-frame pattern as StarSlide: ArrayCopy produces each frame, and
                    // MeteorTiming sets the delay between frames.
                    MeteorData md = new MeteorData(rGBCalibration, bgr_bytes.Length, ginfo);
                    md.ArrayCopy(bgr_bytes);
                    copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                    SpinWait.SpinUntil(() => false, meteor_timing);

                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            md.ArrayCopy(bgr_bytes);
                            copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                            SpinWait.SpinUntil(() => false, meteor_timing);
                        }
                    }

                    break;
                case PatternType.Shaking:
                    int shakingInterval = 3;
                    int num_of_led_by_1_step = 0;
                    int max_step = 0;
                    int offsetIdx = 0;
                    bool bCrease = true;
                    int mapIdx1 = 0;
                    int delay_shaking = ShakingTiming[ginfo.iSpLv];

                    //prepare lenght required
                    max_step = totalLeds / shakingInterval;
                    // max_step is the number of 3-LED blocks, rounded up. 10 LEDs give 10 / 3 = 3
                    // plus 1 for the leftover LED, so 4 blocks.
                    if ((totalLeds % shakingInterval) != 0)
                        max_step += 1;

                    LogFile.wrLog($"Function color=0x{ginfo.iLedColor:X8}, Brightness=0x{ginfo.iBriLv:X8}");

                    // Brightness and calibration are applied once before the loop, and every lit
                    // LED uses these bytes.
                    myColorObj_v2 _onObj = new myColorObj_v2(Color.FromArgb(ginfo.iLedColor), ginfo.iBriLv, rGBCalibration);
                    var onRGB = _onObj.GetApplyBriLvArray();

                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            // Each frame starts all dark and lights one 3-LED block, so a single
                            // block walks along the group.
                            Array.Clear(bgr_bytes, 0, bgr_bytes.Length);

                            if (bCrease)
                            {
                                if (num_of_led_by_1_step < max_step)
                                {
                                    for (i = 0; i < shakingInterval; i++)
                                    {
                                        offsetIdx = (num_of_led_by_1_step * shakingInterval) + i;

                                        if (offsetIdx >= totalLeds)
                                            break;
                                        else
                                            offsetIdx *= 3;

                                        bgr_bytes[offsetIdx] = onRGB[0];
                                        bgr_bytes[offsetIdx + 1] = onRGB[1];
                                        bgr_bytes[offsetIdx + 2] = onRGB[2];
                                    }

                                    num_of_led_by_1_step++;

                                    // With 4 blocks, the forward frames light blocks 0, 1, 2, 3.
                                    // The index then drops back to 3 and flips, so block 3 is lit
                                    // again on the first backward frame.
                                    if (num_of_led_by_1_step == max_step)
                                    {
                                        num_of_led_by_1_step--;
                                        bCrease = !bCrease;
                                    }
                                }
                            }
                            else
                            {
                                if (num_of_led_by_1_step >= 0)
                                {
                                    for (i = 0; i < shakingInterval; i++)
                                    {
                                        offsetIdx = (num_of_led_by_1_step * shakingInterval) + i;

                                        if (offsetIdx >= totalLeds)
                                            break;
                                        else
                                            offsetIdx *= 3;

                                        bgr_bytes[(offsetIdx)] = onRGB[0];
                                        bgr_bytes[(offsetIdx) + 1] = onRGB[1];
                                        bgr_bytes[(offsetIdx) + 2] = onRGB[2];
                                    }

                                    num_of_led_by_1_step--;

                                    // Going back lights blocks 3, 2, 1, 0. The index then resets
                                    // to 0 and flips, so block 0 is shown twice in a row before
                                    // the forward walk restarts.
                                    if (num_of_led_by_1_step < 0)
                                    {
                                        num_of_led_by_1_step = 0;
                                        bCrease = !bCrease;
                                    }
                                }
                            }

                            //if there is color idx, do it first
                            if (ginfo.lstExpColor.Count != 0)
                            {
                                // Colour objects for the exceptions are rebuilt every frame inside
                                // the loop.
                                foreach (var expCol in ginfo.lstExpColor)
                                {
                                    myColorObj_v2 _myColorObj2 = new myColorObj_v2(Color.FromArgb(expCol.iColor), ginfo.iBriLv, rGBCalibration);
                                    var newRGB = _myColorObj2.GetApplyBriLvArray();
                                    foreach (var idx in expCol.lstSN)
                                    {
                                        // Takes the first position holding this LED number, or -1
                                        // when the LED is not in this group.
                                        mapIdx1 = lstIndex.FindIndex(x => x.Equals(idx));

                                        if (mapIdx1 != -1)
                                        {
                                            mapIdx1 *= 3;
                                            // Recolours an exception LED only while the walking
                                            // block lights it, so unlit LEDs stay dark. If onRGB
                                            // itself is all zero, nothing is recoloured.
                                            if (bgr_bytes[mapIdx1] != 0 || bgr_bytes[mapIdx1 + 1] != 0 || bgr_bytes[mapIdx1 + 2] != 0)
                                            {
                                                bgr_bytes[mapIdx1] = newRGB[0];
                                                bgr_bytes[mapIdx1 + 1] = newRGB[1];
                                                bgr_bytes[mapIdx1 + 2] = newRGB[2];
                                            }
                                        }
                                    }
                                }
                            }

                            copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);
                            SpinWait.SpinUntil(() => false, delay_shaking);
                        }
                    }

                    break;
                case PatternType.Recover:
                    int Recover_timing = RecoverTiming[ginfo.iSpLv];
                    // Same frame-by-frame pattern as StarSlide, with frames from RecoverData and
                    // the delay from RecoverTiming.
                    RecoverData rd = new RecoverData(rGBCalibration, bgr_bytes.Length, ginfo);

                    rd.ArrayCopy(bgr_bytes);
                    copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                    SpinWait.SpinUntil(() => false, Recover_timing);

                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            rd.ArrayCopy(bgr_bytes);
                            copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                            SpinWait.SpinUntil(() => false, Recover_timing);
                        }
                    }

                    break;
                // This loop only waits after an exception. Its pace comes from
                // Get_Pattern_Byte_Array, and any exception skips that frame and the loop goes on.
                case PatternType.ColorStack:
                    Pattern_Color_Stack _PatternColorStack = new Pattern_Color_Stack(ginfo, bgr_bytes.Length, rGBCalibration);

                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            try
                            {
                                // Passed by reference, so the call can replace the array and
                                // copy_to_eff_buffer then sends whatever it holds.
                                _PatternColorStack.Get_Pattern_Byte_Array(ref bgr_bytes);
                                copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);
                            }
                            catch (Exception ee)
                            {
                                string msg = ee.Message;
                                LogFile.wrLog($"[err_1158]: ColorStack frame failed: {msg}");
                                SpinWait.SpinUntil(() => false, ColorStackTiming[ginfo.iSpLv]);
                            }
                        }
                    }

                    break;
                case PatternType.ColorRain:
                    int colorrain_timing = ColorRainTiming[ginfo.iSpLv];
                    // Same frame-by-frame pattern, with frames from ColorRainData and the delay
                    // from ColorRainTiming.
                    ColorRainData _cd = new ColorRainData(rGBCalibration, bgr_bytes.Length, ginfo);

                    _cd.ArrayCopy(bgr_bytes);
                    copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                    SpinWait.SpinUntil(() => false, colorrain_timing);

                    while (true)
                    {
                        if (cts1.Token.IsCancellationRequested)
                        {
                            break;
                        }
                        else
                        {
                            _cd.ArrayCopy(bgr_bytes);
                            copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);

                            SpinWait.SpinUntil(() => false, colorrain_timing);
                        }
                    }

                    break;
                case PatternType.Off:
                    // A new byte array is zero-filled, so every LED in the group is written as 0,
                    // 0, 0.
                    byte[] off_rgb_bytes = new byte[3];

                    for (i = 0; i < bgr_bytes.Length; i += 3)
                    {
                        Array.Copy(off_rgb_bytes, 0, bgr_bytes, i, 3);
                    }

                    // Single write, after which the task ends. The group stays dark because
                    // show_eff_task keeps sending eff_buffer.
                    copy_to_eff_buffer(bgr_bytes, ginfo.lstSectionInfo);
                    break;
                default:
                    break;
            }

            LogFile.wrLog($"<<<<<<<<<< [msg_864]: effect_task for Mode:{((PatternType)ginfo.iLedMode).ToString()} finished >>>>>>>>>>");
        }

        /// <summary>
        /// Runs on a pool thread from StartAdvEffect. It loads the configuration, starts the tasks,
        /// and blocks until all of them end. Early returns happen before bTasksRunning is set, so
        /// stop_tasks then has nothing to wait for.
        /// </summary>
        private void effct_tasks()
        {
            string cfg_js = "";
            var task_lst = new ConcurrentBag<Task>();
            // A new source each run, so tasks from an earlier run that has already finished do not
            // affect this one.
            cts1 = new CancellationTokenSource();

            //效果產生task for IT82950.embedded or 5711.embedded
            switch (strip)
            {
                // Each of the five strips has its own settings file. Any other strip value leaves
                // the path empty, File.Exists returns false, and the run ends after logging.
                case LED_Strip.Strip_0:
                    cfg_js = jsFiles.ArgbG2Header0Setting;
                    break;
                case LED_Strip.Strip_1:
                    cfg_js = jsFiles.ArgbG2Header1Setting;
                    break;
                case LED_Strip.Strip_2:
                    cfg_js = jsFiles.ArgbG2Header2Setting;
                    break;
                case LED_Strip.Strip_3:
                    cfg_js = jsFiles.ArgbG2Header3Setting;
                    break;
                case LED_Strip.Strip_4:
                    cfg_js = jsFiles.ArgbG2Header4Setting;
                    break;
            }

            if (File.Exists(cfg_js) == false)
            {
                LogFile.wrLog($"[err_854]: Missed file {cfg_js}");
                return;
            }

            // Replaces the whole configuration. Groups and LED counts from a previous run are not
            // kept.
            aRGB20EffCfg = (ARGB20EffCfg)Json_Fun.jsonfile_to_object(cfg_js, typeof(ARGB20EffCfg));

            if (aRGB20EffCfg.ledGroupInfos == null || aRGB20EffCfg.ledGroupInfos.Count < 1)
            {
                LogFile.wrLog("[warr_854]: aRGB20EffCfg.ledGroupInfos == null");
                return;
            }

            // In this mode the buffer sizes come from the file, replacing any earlier
            // SetBufferSize value, and must be set before any task writes into eff_buffer.
            if (bRunGen1v2 == true)
            {
                //if turn to run Gen1 v2 EFF.
                SetBufferSize(aRGB20EffCfg.totalLEDs);
            }

            // Each task captures its own ginfo, since the foreach variable is fresh on every
            // iteration.
            foreach (LedGroupInfo ginfo in aRGB20EffCfg.ledGroupInfos)
            {
                var t1 = Task.Factory.StartNew(() =>
                {
                    effect_task(ginfo);
                }, cts1.Token);

                task_lst.Add(t1);
            }

            // Engine Task for LED BUFFER EMBEDED.
            Task t = Task.Factory.StartNew(() =>
            {
                show_eff_task();
            }, cts1.Token);

            // The show task is started after the effect tasks, and its first snapshot may come
            // before any group has written a frame.
            task_lst.Add(t);

            // Set only after every task has been started, so a cancel issued before this point is
            // not waited for by stop_tasks.
            bTasksRunning = true;
            try
            {
                // A task cancelled through cts1.Token before it began running makes WaitAll throw
                // AggregateException, which is logged below.
                Task.WaitAll(task_lst.ToArray());
            }
            catch (AggregateException ae)
            {
                LogFile.wrLog($"[err_1289]: ARGB 2.0 task ended with error: {ae.Message}");
            }
            // Cleared before the source is disposed. stop_tasks can return while cts1 is still
            // being disposed and set to null.
            bTasksRunning = false;

            cts1.Dispose();
            cts1 = null;
        }
    }
}
