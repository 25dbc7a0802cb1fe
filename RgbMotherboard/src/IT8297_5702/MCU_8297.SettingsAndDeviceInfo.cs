/*
 * Drives the LED controller MCU over HID reports. It reads chip information and calibration words,
 * saves settings, switches strip outputs, queries Gen2 strip LED counts and serializes
 * setting_data into setting reports. Most commands build a 64-byte buffer with a report ID
 * (m_reportId or 0xCC) in byte 0 and a command byte in byte 1, then pass it to
 * InvkGHidApi.WriteDataToDevice or ReadDataFromDevice. GetMcuInfo must run before the calls that
 * depend on what it parses: it fills it8297_info, the support flags that gate the 0x47 and 0x48
 * commands, and the cal_strip_default table that GetCalibrationValue copies from. Shared fields
 * such as devHandle, uConnected, m_pid (rewritten per controller type before reads) and
 * strip_ctrl_bit carry state between these methods.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using RgbCommon;
using Microsoft.Win32;

namespace RgbMotherboard.IT8297_5702
{
    partial class MCU_8297
    {
        /// <summary>
        /// Copies one byte of the selected zone's default calibration into another byte of that
        /// zone in the working table cal_strip. The zone comes from calibr_divis, and iStep and
        /// color_see choose the source and target bytes. Returns 0 on success and
        /// ERROR_INVALID_OPERATION for an invalid zone or step.
        /// </summary>
        public uint GetCalibrationValue(int iStep, int color_see) //It is for Tuning porpose
        {
            uint ret = 0;
            int i = 0;
            int j = 0;
            int h = 0;
            // cal_zone starts as calibr_divis. For MixType1 and IT82950, divisions 2 and 3 become
            // zones 5 and 6, which the switch below maps to offsets 0x00 and 0x04, where
            // ByteArray_To_IT8297_Info stores CalStrip0 and CalStrip1.
            int cal_zone = calibr_divis;

            if ((LedCtrlBy == LED_CTRL_BY.MixType1) || (LedCtrlBy == LED_CTRL_BY.IT82950))
            {
                switch (calibr_divis) {
                    case 2: cal_zone = 5;
                        break;
                    case 3: cal_zone = 6;
                        break;
                }
            }

            // A zone missing from ValidCalDivis returns the error before cal_strip is touched.
            if (ValidCalDivis.Exists(x => x == cal_zone) == false)
            {
                return ERROR_INVALID_OPERATION;
            }

            // Each zone owns four bytes of cal_strip starting at k. FillCalValue stores words low
            // byte first, so h, j and i are the bytes that ByteArray_To_IT8297_Info reads as B, G
            // and R. Zones 5, 6, 4, 1 and 3 sit at 0x00, 0x04, 0x08, 0x0C and 0x10, and zones 7 to
            // 9 sit at 0x14 to 0x1C, where the extended calibration words land. Zone 2 has no case
            // and takes the error return.
            switch (cal_zone)
            {
                case 1:
                    {

                        int k = 0x0C;
                        h = k;
                        j = k + 1;
                        i = k + 2;
                        break;
                    }
                case 3:
                    {
                        int k = 0x10;
                        h = k;
                        j = k + 1;
                        i = k + 2;
                        break;
                    }
                case 4:
                    {
                        int k = 8;
                        h = k;
                        j = k + 1;
                        i = k + 2;
                        break;
                    }
                case 5:
                    {
                        int k = 0x00;
                        h = k;
                        j = k + 1;
                        i = k + 2;
                        break;
                    }
                case 6:
                    {
                        int k = 0x04;
                        h = k;
                        j = k + 1;
                        i = k + 2;
                        break;
                    }
                case 7:
                    {
                        int k = 0x14;
                        h = k;
                        j = k + 1;
                        i = k + 2;
                        break;
                    }
                case 8:
                    {
                        int k = 0x18;
                        h = k;
                        j = k + 1;
                        i = k + 2;
                        break;
                    }
                case 9:
                    {
                        int k = 0x1C;
                        h = k;
                        j = k + 1;
                        i = k + 2;
                        break;
                    }
                default:
                    {
                        return ERROR_INVALID_OPERATION;
                    }
            }

            // iStep picks the source byte in cal_strip_default (1 uses i, 2 uses j, 3 uses h), and
            // color_see picks the other byte of cal_strip that receives it. Example: zone 4 gives
            // k = 8, so iStep 1 with color_see 3 sets cal_strip[8] = cal_strip_default[10]. A
            // color_see with no case leaves cal_strip unchanged but still returns 0.
            switch (iStep)
            {
                case 1:
                    switch (color_see)
                    {
                        case 2: cal_strip[j] = this.cal_strip_default[i];
                            break;
                        case 3: cal_strip[h] = this.cal_strip_default[i];
                            break;
                    }
                    break;
                case 2:
                    switch (color_see)
                    {
                        case 1: cal_strip[i] = this.cal_strip_default[j];
                            break;
                        case 3: cal_strip[h] = this.cal_strip_default[j];
                            break;
                    }
                    break;
                case 3:
                    switch (color_see)
                    {
                        case 1: cal_strip[i] = this.cal_strip_default[h];
                            break;
                        case 2: cal_strip[j] = this.cal_strip_default[h];
                            break;
                    }
                    break;

                // An iStep outside 1 to 3 is rejected only after the zone checks have passed.
                default: return ERROR_INVALID_OPERATION;
            }

            return ret;
        }

        /// <summary>
        /// Sends command 0x5E with m_reportId as the report ID and no payload. Returns 0 when
        /// WriteDataToDevice reports 1, and ERROR_INVALID_OPERATION otherwise or when uConnected
        /// already holds that code. The log line is written whether or not the write succeeded.
        /// </summary>
        public uint SaveSetting()
        {
            byte[] fBuf = new byte[64];
            uint uRet;

            if (uConnected == ERROR_INVALID_OPERATION)
            {
                return ERROR_INVALID_OPERATION;
            }

            fBuf[0] = m_reportId;
            fBuf[1] = 0x5E;
            int res = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, fBuf, (byte)uFeatureLength);
            LogFile.wrLog($"[msg_186]: MCU_8297.SaveSetting() is called.");

            if (res == 1)
            {
                uRet = 0;
            }
            else
            {
                uRet = ERROR_INVALID_OPERATION;
            }

            return uRet;
        }

        /// <summary>
        /// Sends command 0x47 with iEnable in byte 2; the byte cast keeps only its low eight bits.
        /// Does nothing when bSuppKeepLedSetting is false (GetMcuInfo sets it from bit 0 of
        /// SuppCmdFlag) or when uConnected holds ERROR_INVALID_OPERATION. The write result is not
        /// checked.
        /// </summary>
        public void SaveLedParameter(int iEnable)
        {
            byte[] fBuf = new byte[64];

            if (bSuppKeepLedSetting == false)
            {
                LogFile.wrLog("[msg_144]: MCU_8297.SaveLedParameter(), this FW is not support 0x47 command, action abort.");
                return;
            }

            if (uConnected == ERROR_INVALID_OPERATION)
            {
                return;
            }

            fBuf[0] = m_reportId;
            fBuf[1] = 0x47;
            fBuf[2] = (byte)iEnable;
            InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, fBuf, (byte)uFeatureLength);
            LogFile.wrLog($"[msg_142]: MCU_8297.SaveLedParameter() is called. iEnable = {iEnable}");
        }

        /// <summary>
        /// Prepares DStrip1_WavObj and starts swave_mode1_thread with a period computed from the
        /// wave step and speed. Speed_Lv indexes WaveTiming directly, so it must be a valid index
        /// of that array.
        /// </summary>
        public void Start_SWaveMode1(int Direction, int Speed_Lv, int Brightness_Lv)
        {
            int wPeriod = 0;

            DStrip1_WavObj.Init_Data(Brightness_Lv, Speed_Lv, Direction, Cal_For_DStrip0);

            // A zero wStep returns here, before the divisions below would divide by it.
            if (DStrip1_WavObj.wStep == 0)
            {
                return;
            }

            // UpdateRate uses integer division. Example: wStep 3 gives UpdateRate 10, and a
            // WaveTiming entry of 600 then gives wPeriod 600 / 10 = 60.
            int UpdateRate = (30 / DStrip1_WavObj.wStep);
            wPeriod = WaveTiming[Speed_Lv] / UpdateRate;

            // All LEDs are turned off before the thread starts. The thread is a background thread,
            // so it does not keep the process alive, and StopEffectThread aborts it.
            TurnOffLed(-1);
            // Start thread
            SWaveMode1Thd = new Thread(new ParameterizedThreadStart(swave_mode1_thread));
            SWaveMode1Thd.IsBackground = true;
            SWaveMode1Thd.Start(wPeriod);
        }

        /// <summary>
        /// Zeroes per-division settings on the device by sending all-zero 0xCC reports whose
        /// command byte is GROUP_LED_COUT + i, for i from the from argument up to 7, then calls
        /// Apply(-1). A from of 8 or more skips that loop. The sequence runs under lockObj4, so
        /// other code holding that lock cannot interleave its reports.
        /// </summary>
        public void ClearIT8297Parameter(int from)
        {
            byte[] fBuf = new byte[64];
            int i = from;

            lock (lockObj4)
            {
                // One buffer is reused and only byte 1 changes between writes, so every payload
                // byte stays zero.
                Array.Clear(fBuf, 0, fBuf.Length);
                fBuf[0] = 0xCC;
                for (; i < 8; i++)
                {
                    fBuf[1] = (byte)(GROUP_LED_COUT + i);
                    InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, fBuf, (byte)uFeatureLength);
                }

                // Controllers from MixType1 upward also clear commands 0x90 to 0x92, the range
                // write_to_mcu uses for divisions 8 to 10.
                if (LedCtrlBy >= LED_CTRL_BY.MixType1)
                {
                    for (i = 0; i < 3; i++)
                    {
                        fBuf[1] = (byte)(0x90 + i);
                        InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, fBuf, (byte)uFeatureLength);
                    }
                }

                Apply(-1);
                // SpinUntil with a predicate that never turns true is a plain 100 ms wait, held
                // here inside the lock.
                SpinWait.SpinUntil(() => false, 100);
            }
        }

        /// <summary>
        /// Clears the five bSetDigitalMode flags, clears all five strip control bits with
        /// Enable_DLedStripCtrl, stops the frame threads, then aborts and drops the wave thread
        /// from Start_SWaveMode1 if it is still alive.
        /// </summary>
        public void StopEffectThread()
        {
            bSetDigitalMode_0 = false;
            bSetDigitalMode_1 = false;
            bSetDigitalMode_2 = false;
            bSetDigitalMode_3 = false;
            bSetDigitalMode_4 = false;

            Enable_DLedStripCtrl(0x1F, false);
            StopFrameThread(0x1F);

            if ((SWaveMode1Thd != null) && SWaveMode1Thd.IsAlive)
            {
                SWaveMode1Thd.Abort();
                SWaveMode1Thd = null;
            }
        }

        /// <summary>
        /// Bits 0 and 1 of iStrip each select one strip. A selected strip gets LMode_8297.Off
        /// through SetLedEffect and adds its bit (GROUP_LED_COUT or 0x40) to wMask, so one Apply
        /// covers both. iStrip 3 turns both off; iStrip 0 sets nothing and calls Apply(0). Returns
        /// Apply's result after a 100 ms wait.
        /// </summary>
        public uint TurnOff_DStrip(int iStrip)
        {
            int wMask = 0;
            uint ret;

            if ((iStrip & 1) != 0)
            {
                SetLedEffect(LMode_8297.Off, 0, 0, 9, 5, false);
                wMask |= GROUP_LED_COUT;
            }

            if ((iStrip & 2) != 0)
            {
                SetLedEffect(LMode_8297.Off, 0, 0, 9, 6, false);
                wMask |= 0x40;
            }

            ret = Apply(wMask);
            SpinWait.SpinUntil(() => false, 100);

            return ret;
        }

        /// <summary>
        /// Clears all division reports with ClearIT8297Parameter(0). Then, only for two MbId2 and
        /// m_LedId pairs, it writes a new setting_data to division 0 (command 0x20 in write_to_mcu)
        /// and applies it with Apply(1). On any other board only the clear happens and 0 is
        /// returned.
        /// </summary>
        public uint SetExternalStripToCCycle()
        {
            uint ret = 0;

            ClearIT8297Parameter(0);

            if (((MbId2 == MBIdentify.SELTEVIA_G2) && (m_LedId == 0x23001DF)) ||
                ((MbId2 == MBIdentify.G2_EXT) && (m_LedId == 0x29001DF)))
            {
                // setting_data is a shared field, so this replaces whatever settings an earlier
                // call left in it.
                setting_data = new DataFormat_8297();
                setting_data.Zone_Sel0 = 0x72;
                setting_data.Zone_Sel1 = 0x00;
                setting_data.Mode_Sel = 0x04;
                setting_data.MaxBrightness = 100;
                setting_data.wTime_base0 = 2000;
                setting_data.wTime_base1 = 1500;
                setting_data.CtrlVal0 = 7; // set ext strip color cycle.
                SpinWait.SpinUntil(() => false, 10);
                // A write_to_mcu failure is kept; otherwise Apply's result is returned.
                ret = write_to_mcu(0);

                uint uApply = Apply(1);
                if (ret == 0)
                {
                    ret = uApply;
                }
                SpinWait.SpinUntil(() => false, 100);
            }

            return ret;
        }

        /// <summary>
        /// Reads the LED counts of one Gen2 strip from the device, stores them in the matching
        /// G2StripN_Info, resizes that strip's argb20 buffer and writes the info to the strip's
        /// JSON file. Returns 1 on success, and -1 when devHandle is -1, the strip is unknown, the
        /// read fails or parsing throws.
        /// </summary>
        public int GetGen2StripLeds(LED_Strip strip, bool bReScan)
        {
            int iLen = -1;
            int iLedsOfStrip = 0;
            byte[] fBuf = new byte[64];
            byte[] strip_led_buf = new byte[GROUP_LED_COUT];
            byte cmdGetStatus = 0;
            byte cmdGetLedCount = 0;
            gen2_strip_info sStrip = new gen2_strip_info();
            Stopwatch sw = new Stopwatch();

            if (devHandle == -1)
            {
                return iLen;
            }

            // Each strip first stops its argb20 tasks and has its own pair of commands: a status
            // command that triggers a rescan and a count command used for the read.
            switch (strip)
            {
                case LED_Strip.Strip_0:
                    argb20Obj0.stop_tasks();
                    cmdGetStatus = 0x3C;
                    cmdGetLedCount = 0x3E;
                    break;
                case LED_Strip.Strip_1:
                    argb20Obj1.stop_tasks();
                    cmdGetStatus = 0x3D;
                    cmdGetLedCount = 0x3F;
                    break;
                case LED_Strip.Strip_2:
                    argb20Obj2.stop_tasks();
                    cmdGetStatus = 0x38;
                    cmdGetLedCount = 0x3A;
                    break;
                case LED_Strip.Strip_3:
                    argb20Obj3.stop_tasks();
                    cmdGetStatus = 0x39;
                    cmdGetLedCount = 0x3B;
                    break;
                case LED_Strip.Strip_4:
                    argb20Obj4.stop_tasks();
                    cmdGetStatus = 0x2E;
                    cmdGetLedCount = 0x2F;
                    break;
                default: return -1;
            }

            sw.Reset();
            sw.Start();

            // With bReScan set, the status command is sent and the code waits 700 ms before
            // reading. The read below overwrites the write's result.
            if (bReScan)
            {
                Array.Clear(fBuf, 0, fBuf.Length);
                fBuf[0] = 0xCC;
                fBuf[1] = cmdGetStatus;
                iLen = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, fBuf, (byte)uFeatureLength);
                SpinWait.SpinUntil(() => false, 700);
            }

            Array.Clear(fBuf, 0, fBuf.Length);
            fBuf[0] = 0xCC;
            fBuf[1] = cmdGetLedCount;

            // m_pid is a shared field, set here to the product ID the read is addressed to; other
            // controller types leave it as it was.
            switch (LedCtrlBy)
            {
                case LED_CTRL_BY.IT5711: m_pid = 0x5711; break;
                case LED_CTRL_BY.IT5702:
                case LED_CTRL_BY.IT5701: m_pid = 0x5702; break;
                case LED_CTRL_BY.IT82950: m_pid = 0x8950; break;
            }

            iLen = InvkGHidApi.ReadDataFromDevice(m_vid, m_pid, (byte)devHandle, fBuf, 64);
            sw.Stop();
            LogFile.wrLog($"[msg_534]: Scan strip:0x{(byte)strip:X} Gen2 Strip ElapsedTime: {sw.ElapsedMilliseconds} ms ");

            // Only a return of 1 copies the data. On failure nothing is parsed or stored.
            if (iLen == 1)
            {
                // Only the first GROUP_LED_COUT bytes of the response are kept for marshaling.
                Array.Copy(fBuf, 0, strip_led_buf, 0, GROUP_LED_COUT);
            }
            else
            {
                iLen = -1;
                LogFile.wrLog("[err_968]: Gen2 strip scan cmd 3E/3F return fail.");
                return iLen;
            }

            // The handle starts as default, so the finally block frees it only when Alloc
            // succeeded.
            GCHandle strip_led_buf_handle = default(GCHandle);

            try
            {
                strip_led_buf_handle = GCHandle.Alloc(strip_led_buf, GCHandleType.Pinned);
                // The pinned bytes are marshaled into gen2_strip_info. copy_to_class then turns
                // its fifteen counts into a list and a total for the selected strip.
                sStrip = (gen2_strip_info)Marshal.PtrToStructure(strip_led_buf_handle.AddrOfPinnedObject(), typeof(gen2_strip_info));

                switch (strip)
                {
                    case LED_Strip.Strip_0:
                        iLedsOfStrip = copy_to_class(sStrip, ref G2Strip0_Info);
                        // The buffer is resized only for a positive total, but the JSON file is
                        // written even when the total is zero.
                        if (iLedsOfStrip > 0)
                        {
                            LogFile.wrLog($"[msg_364]: argb20Obj0.SetBufferSize({iLedsOfStrip})");
                            argb20Obj0.SetBufferSize(iLedsOfStrip);
                        }

                        Json_Fun.object_to_jsonfile(G2Strip0_Info,
                                            typeof(Gen2StripInfo), jsFiles.ArgbG2Header0Info);
                        break;
                    case LED_Strip.Strip_1:
                        iLedsOfStrip = copy_to_class(sStrip, ref G2Strip1_Info);
                        if (iLedsOfStrip > 0)
                        {
                            LogFile.wrLog($"[msg_365]: argb20Obj1.SetBufferSize({iLedsOfStrip})");
                            argb20Obj1.SetBufferSize(iLedsOfStrip);
                        }

                        Json_Fun.object_to_jsonfile(G2Strip1_Info,
                                            typeof(Gen2StripInfo), jsFiles.ArgbG2Header1Info);
                        break;
                    case LED_Strip.Strip_2:
                        iLedsOfStrip = copy_to_class(sStrip, ref G2Strip2_Info);
                        if (iLedsOfStrip > 0)
                        {
                            argb20Obj2.SetBufferSize(iLedsOfStrip);
                        }

                        Json_Fun.object_to_jsonfile(G2Strip2_Info,
                                            typeof(Gen2StripInfo), jsFiles.ArgbG2Header2Info);
                        break;
                    case LED_Strip.Strip_3:
                        iLedsOfStrip = copy_to_class(sStrip, ref G2Strip3_Info);
                        if (iLedsOfStrip > 0)
                        {
                            argb20Obj3.SetBufferSize(iLedsOfStrip);
                        }

                        Json_Fun.object_to_jsonfile(G2Strip3_Info,
                                            typeof(Gen2StripInfo), jsFiles.ArgbG2Header3Info);
                        break;
                    case LED_Strip.Strip_4:
                        iLedsOfStrip = copy_to_class(sStrip, ref G2Strip4_Info);
                        if (iLedsOfStrip > 0)
                        {
                            argb20Obj4.SetBufferSize(iLedsOfStrip);
                        }

                        Json_Fun.object_to_jsonfile(G2Strip4_Info,
                                            typeof(Gen2StripInfo), jsFiles.ArgbG2Header4Info);
                        break;
                    default: return -1;
                }

                // Runs after the selected strip is updated and is skipped if anything earlier in
                // the try threw.
                SetDLedOutputCount(0);
            }
            catch (Exception e)
            {
                // An exception during marshaling, resizing or file writing makes the result -1;
                // fields updated before the throw keep their new values.
                iLen = -1;
                LogFile.wrLog("[ex594]:GetGen2StripLeds(), " + e.Message);
            }
            finally
            {
                if (strip_led_buf_handle.IsAllocated)
                {
                    strip_led_buf_handle.Free();
                }
            }

            return iLen;
        }

        public void ClearRunSceneZoneList()
        {
            // The count check only skips Clear on an empty list.
            if (lstRunScnZones.Count > 0)
            {
                lstRunScnZones.Clear();
            }
        }

        public void AddToRunSceneZoneList(int _zone)
        {
            // Appends without checking for duplicates, so a zone can be listed more than once.
            lstRunScnZones.Add(_zone);
        }

        public void LoadScenesData()
        {
            scenObj.LoadScenesData();
        }

        /// <summary>
        /// When a scene is running, cancels cts and blocks the calling thread, checking
        /// bSceneRunning once a second, until the scene code clears that flag. When no scene is
        /// running it returns at once without touching cts.
        /// </summary>
        public void stop_scene_tasks()
        {
            if (bSceneRunning)
            {
                cts.Cancel();
                LogFile.wrLog($"%%%%%%% [msg_205]: cts.Cancel() is called %%%%%%%");

                while (bSceneRunning)
                {
                    SpinWait.SpinUntil(() => false, 1000);
                }

                LogFile.wrLog($"[msg_206]: MCU_8297.StopsceneTask() is called, all SceneTask is stoped.");
            }
        }

        public int Gen2StripDetectSupport()
        {
            // Returns the StripDetect field from the last parse done by ByteArray_To_IT8297_Info.
            return it8297_info.StripDetect;
        }

        /// <summary>
        /// Reads ValName from a fixed subkey of HKEY_LOCAL_MACHINE into obj, with 0 as the default
        /// for a missing value. The key is opened writable because IsFirstRun is a one-shot flag:
        /// when it reads 1 it is rewritten to 0, so the first caller sees 1 and later callers see
        /// 0. A missing key, or any exception such as no write access or a non-int IsFirstRun
        /// value, sets obj to 0 and returns ERROR_INVALID_OPERATION.
        /// </summary>
        private uint GetRegVal(string ValName, ref object obj)
        {
            uint uRet = 0;
            RegistryKey rLocalMachine = Registry.LocalMachine;
            string str = "SOFTWARE\\NORRANO\\AppCenter\\ApInfo\\RGBFusion";

            try
            {
                rLocalMachine = rLocalMachine.OpenSubKey(str, true);
                if (rLocalMachine != null)
                {
                    obj = rLocalMachine.GetValue(ValName, 0);

                    if ((ValName == "IsFirstRun") && ((int)obj == 1))
                    {
                        rLocalMachine.SetValue("IsFirstRun", 0);
                    }
                }
                else
                {
                    obj = 0;
                    uRet = ERROR_INVALID_OPERATION;
                }
            }
            catch (Exception e)
            {
                obj = 0;
                uRet = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex339]: GetRegVal(), " + e.Message);
            }
            finally
            {
                // rLocalMachine now refers to the opened subkey, or still to the root key if
                // OpenSubKey threw, and that key is the one closed.
                if (rLocalMachine != null)
                {
                    rLocalMachine.Close();
                }
            }

            return uRet;
        }

        /// <summary>
        /// Get chip version/ programing address/ calibration value etc...
        /// </summary>
        /// <returns> ret count</returns>
        private int GetMcuInfo()
        {
            // Reads the 0x60 info block and parses it. Returns 0 without a device handle;
            // otherwise returns the result of the last read made.
            int iLen = 0;
            byte[] fBuf = new byte[64];

            if (devHandle == -1)
            {
                return 0;
            }

            Array.Clear(fBuf, 0, fBuf.Length);
            fBuf[0] = 0xCC;
            fBuf[1] = 0x60;

            // MixType1 and IT82950 share product ID 0x8950 here; IT8297 keeps the current m_pid.
            switch (this.LedCtrlBy)
            {
                case LED_CTRL_BY.MixType1:
                case LED_CTRL_BY.IT82950:
                    this.m_pid = 0x8950;
                    break;
                case LED_CTRL_BY.IT5711:
                    this.m_pid = 0x5711;
                    break;
                case LED_CTRL_BY.IT5702:
                case LED_CTRL_BY.IT5701:
                    this.m_pid = 0x5702;
                    break;
            }

            iLen = InvkGHidApi.ReadDataFromDevice(m_vid, m_pid, (byte)devHandle, fBuf, 64);

            if (iLen > 0)
            {
                // The order matters. ByteArray_To_IT8297_Info fills it8297_info, GetFwVersion
                // reads FW_Ver from it, and get_MSDLSwState sends 0x48 only after bSuppMSDLSwitch
                // is set from bit 1 of SuppCmdFlag. Both support flags are only ever set to true
                // here, never cleared.
                ByteArray_To_IT8297_Info(fBuf);
                GetFwVersion();

                if ((it8297_info.SuppCmdFlag & 0x01) != 0)
                {
                    bSuppKeepLedSetting = true;
                }

                if ((it8297_info.SuppCmdFlag & 0x02) != 0)
                {
                    bSuppMSDLSwitch = true;
                }

                iMsdlSw = get_MSDLSwState();
                LogFile.wrLog($"[msg_136]: it8297_info.SuppCmdFlag = {it8297_info.SuppCmdFlag}, iMsdlSw = {iMsdlSw}");
            }

            //Extended calibration info.
            if (LedCtrlBy == LED_CTRL_BY.IT5711)
            {
                // Only IT5711 reads the 0x61 extended calibration block. This read runs even when
                // the 0x60 read failed, and its result becomes the return value.
                Array.Clear(fBuf, 0, fBuf.Length);
                fBuf[0] = 0xCC;
                fBuf[1] = 0x61;
                iLen = InvkGHidApi.ReadDataFromDevice(m_vid, m_pid, (byte)devHandle, fBuf, 64);

                if (iLen > 0)
                {
                    ByteArray_To_ExtStripCalInfo(fBuf);
                }
            }

            return iLen;
        }

        /// <summary>
        /// Reads the MSDL switch state with command 0x48. Returns 99 when the firmware lacks the
        /// command, fBuf[1] of the response when the read returns 1, and otherwise the read's own
        /// return value.
        /// </summary>
        private int get_MSDLSwState()
        {
            int iSw = 99;
            byte[] fBuf = new byte[64];

            if (bSuppMSDLSwitch == false)
            {
                LogFile.wrLog("[warr_130]: MCU_8297.GetMSDLSwState(), this FW is not support 0x48 command, action abort.");
                return iSw;
            }

            fBuf[0] = 0xCC;
            fBuf[1] = 0x48;
            iSw = InvkGHidApi.ReadDataFromDevice(m_vid, m_pid, (byte)devHandle, fBuf, 64);

            if (iSw == 1)
            {
                iSw = fBuf[1];
            }

            return iSw;
        }

        /// <summary>
        /// Writes iSw with command 0x48, using a fixed length of 64 instead of uFeatureLength.
        /// Returns 0 both when the firmware lacks the command and when the write fails; only the
        /// write failure is logged as an error.
        /// </summary>
        private int set_MSDLSwState(int iSw)
        {
            int ret = 0;
            byte[] fBuf = new byte[64];

            if (bSuppMSDLSwitch == false)
            {
                LogFile.wrLog("[warr_131]: MCU_8297.set_MSDLSwState(), this FW is not support 0x48 command, action abort.");
                return ret;
            }

            fBuf[0] = 0xCC;
            fBuf[1] = 0x48;
            fBuf[2] = (byte)iSw;
            ret = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, fBuf, 64);

            if (ret == 0)
            {
                LogFile.wrLog("[err_131]: MCU_8297.set_MSDLSwState(), set cmd return fail.");
            }

            return ret;
        }

        /// <summary>
        /// Maps the five CtrlBit bits to strip_ctrl_bit positions 0x01, 0x02, 0x08, 0x10 and 0x20
        /// and leaves bit 0x04 untouched. It sends command 0x32 with the new mask only on the first
        /// call or when the mask changed. Example: enabling 0x1F from 0 makes strip_ctrl_bit 0x3B.
        /// Returns false for a CtrlBit below 1, true when nothing had to be sent, and otherwise
        /// whether the write returned 1.
        /// </summary>
        private bool Enable_DLedStripCtrl(int CtrlBit, bool bEnable)
        {
            byte[] fBuf = new byte[64];
            int iContinue = strip_ctrl_bit;
            int res = 1; // For ignore else case error message.

            if (CtrlBit < 1) return false;

            if (bEnable)
            {
                if ((CtrlBit & 0x01) != 0) strip_ctrl_bit |= 0x01;
                if ((CtrlBit & 0x02) != 0) strip_ctrl_bit |= 0x02;
                if ((CtrlBit & 0x04) != 0) strip_ctrl_bit |= 0x08;
                if ((CtrlBit & 0x08) != 0) strip_ctrl_bit |= 0x10;
                if ((CtrlBit & 0x10) != 0) strip_ctrl_bit |= 0x20;
            }
            else
            {
                if ((CtrlBit & 0x01) != 0) strip_ctrl_bit &= ~0x01;
                if ((CtrlBit & 0x02) != 0) strip_ctrl_bit &= ~0x02;
                if ((CtrlBit & 0x04) != 0) strip_ctrl_bit &= ~0x08;
                if ((CtrlBit & 0x08) != 0) strip_ctrl_bit &= ~0x10;
                if ((CtrlBit & 0x10) != 0) strip_ctrl_bit &= ~0x20;
            }

            if (bFirstRun || (iContinue != strip_ctrl_bit))
            {
                bFirstRun = false;

                // When the mask ends at zero, StopFrameThread(0x1F) runs before the 0x32 write.
                if (strip_ctrl_bit == 0x00) //All strip is disable.
                {
                    StopFrameThread(0x1F);
                }

                fBuf[0] = m_reportId; // Report ID 
                fBuf[1] = 0x32;
                fBuf[2] = (byte)strip_ctrl_bit;
                res = InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, fBuf, (byte)uFeatureLength);
            }

            return (res == 1);
        }

        /// <summary>
        /// Replaces stripInfo.LedsOfStrip with a new list of the fifteen per-strip counts in order,
        /// copies numStrip, and stores and returns their sum. Example: counts 10 and 20 with zeros
        /// for the rest give totalLeds 30.
        /// </summary>
        private int copy_to_class(gen2_strip_info src_stru, ref Gen2StripInfo stripInfo)
        {
            int iLeds = 0;
            /* 
             * I.E 15 strip here. 
             * It has some per strip are disable wheh user do tuning the LEDs count.
             */

            stripInfo.numStrip = src_stru.numStrip;
            stripInfo.LedsOfStrip = new List<int>();
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip0);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip1);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip2);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip3);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip4);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip5);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip6);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip7);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip8);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip9);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip10);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip11);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip12);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip13);
            stripInfo.LedsOfStrip.Add(src_stru.LedCountOfStrip14);

            foreach (int ledOfStrip in stripInfo.LedsOfStrip)
            {
                iLeds += ledOfStrip;
            }

            stripInfo.totalLeds = iLeds;
            return iLeds;
        }

        /// <summary>
        /// Swaps the two bytes of a 16-bit count. Example: 0x0120 gives (0x12000 &amp; 0xFF00) =
        /// 0x2000, OR 0x01, so 0x2001. Values below 1 return 0, and bits above 0xFFFF are not
        /// masked out of the right shift.
        /// </summary>
        private int GetNumOfLeds(int iCount)
        {
            if (iCount < 1)
            {
                return 0;
            }

            return ((iCount << 8) & 0xFF00) | (iCount >> 8);
        }

        /// <summary>
        /// Maps a size code to an LED count: 0 to 4 give 32, 64, 256, 512 and 1024, and any other
        /// code gives 0.
        /// </summary>
        private uint GetLedCount(uint iVal)
        {
            switch (iVal)
            {
                case 0x00: return 32;
                case 0x01: return 64;
                case 0x02: return 256;
                case 0x03: return 512;
                case 0x04: return 1024;
                default: return 0;
            }
        }

        /// <summary>
        /// Strip 0 uses the low nibble of uVal and strip 1 the next nibble; any other strip gives
        /// 0. Example: 0x21 gives 64 for strip 0 (code 1) and 256 for strip 1 (code 2).
        /// </summary>
        private uint GetStripLedCount(uint uVal, int iStrip)
        {
            uint uCount = 0;

            switch (iStrip)
            {
                case 0: uCount = GetLedCount(uVal & 0x0F); break;
                case 1: uCount = GetLedCount((uVal >> 4) & 0x0F); break;
                default: return 0;
            }

            return uCount;
        }

        /// <summary>
        /// Pins the raw 0x60 response and marshals it into it8297_info. From it the method sets the
        /// product string, MCU index, output counts, chip version, calibration table and per-strip
        /// calibration colors. An exception is logged and the steps after it are skipped; the pin
        /// is released in finally.
        /// </summary>
        private void ByteArray_To_IT8297_Info(byte[] ary)
        {
            GCHandle myIT8297GCHandle = GCHandle.Alloc(ary, GCHandleType.Pinned);

            try
            {
                it8297_info = (IT8297_Info)Marshal.PtrToStructure(myIT8297GCHandle.AddrOfPinnedObject(), typeof(IT8297_Info));
                // Trailing NUL padding is trimmed from the ASCII product string.
                this.ProductString = ASCIIEncoding.ASCII.GetString(it8297_info.ProductString).TrimEnd('\0');
                LogFile.wrLog("[msg_492]: Product String: " + this.ProductString);

                this.McuIndex = it8297_info.DeviceNum;

                // Only IT8297 sets chip_ver here; other controllers keep the chip_ver they already
                // had, and that value decides the DStrip1 branch below.
                if (LedCtrlBy == LED_CTRL_BY.IT8297)//MB is (B)IT8297
                {
                    if (it8297_info.ChipId == 0x82970100) // BX version
                    {
                        this.chip_ver = ChipVer.BX;
                        if (AllOnBoard_DLED_MB())
                        {
                            SetDLedOutputCount1(0, 2, 0, 0, 0);
                        }
                        else
                        {
                            SetDLedOutputCount1(0, 0, 0, 0, 0); // mostly MBs are disable 3.3V strip.
                        }

                        // STRIP1_MAX_LED_COUNT becomes 6 for one board and LED ID pair in each
                        // chip branch. The AX branch resets it to 0 for every other board, while
                        // the BX branch leaves it unchanged.
                        if ((MbId2 == MBIdentify.ULTRA_GAMING) && (m_LedId == 0x120005F))
                        {
                            STRIP1_MAX_LED_COUNT = 6;
                        }
                    }
                    else //IT8297 has AX/CX
                    {
                        this.chip_ver = ChipVer.AX;
                        SetDLedOutputCount((SEL_DSTRIP)0, 0);

                        if ((MbId2 == MBIdentify.B460_PRO_ACE) && (m_LedId == 0x1A0005F))
                        {
                            STRIP1_MAX_LED_COUNT = 6;
                        }
                        else
                        {
                            STRIP1_MAX_LED_COUNT = 0;
                        }
                    } 
                }
                else // case IT5701/IT5702 or IT82950
                {
                    if (AllOnBoard_DLED_MB())
                    {
                        SetDLedOutputCount1(0, 2, 0, 0, 0);
                    }
                    else
                    {
                        SetDLedOutputCount1(0, 0, 0, 0, 0); // mostly MBs are disable 3.3V strip.
                    }
                }

                // cal_strip_default gets four bytes per zone: the device words at 0x00 and 0x04,
                // and one fixed word at 0x08, 0x0C and 0x10, which GetCalibrationValue addresses
                // as zones 4, 1 and 3.
                FillCalValue(it8297_info.CalStrip0, 0x00);
                FillCalValue(it8297_info.CalStrip1, 0x04);
                FillCalValue(0x00020100, 0x08);
                FillCalValue(0x00020100, 0x0C);
                FillCalValue(0x00020100, 0x10);
                //change DStrip0's calibration value to default in order to tuning on UI.
                Array.Copy(cal_strip_default, cal_strip, cal_strip.Length);

                // The color bytes come from bits 16 to 23, 8 to 15 and 0 to 7. Example: a
                // CalStrip0 of 0x00AABBCC gives R 0xAA, G 0xBB and B 0xCC. argb20Obj0 receives
                // them only if it exists.
                Cal_For_DStrip0.R = (byte)((it8297_info.CalStrip0 >> 16) & 0xFF);
                Cal_For_DStrip0.G = (byte)((it8297_info.CalStrip0 >> 8) & 0xFF);
                Cal_For_DStrip0.B = (byte)(it8297_info.CalStrip0 & 0xFF);
                argb20Obj0?.SetCalibrationValue(Cal_For_DStrip0);

                // On AX chips DStrip1 copies DStrip0's word and argb20Obj1 is not updated;
                // otherwise DStrip1 uses CalStrip1 and the colors are passed to argb20Obj1.
                if (chip_ver == ChipVer.AX)
                {
                    /* AX & CX version does not have GbStrip1 caliArray */
                    Cal_For_DStrip1.R = (byte)((it8297_info.CalStrip0 >> 16) & 0xFF);
                    Cal_For_DStrip1.G = (byte)((it8297_info.CalStrip0 >> 8) & 0xFF);
                    Cal_For_DStrip1.B = (byte)(it8297_info.CalStrip0 & 0xFF);
                }
                else
                {
                    Cal_For_DStrip1.R = (byte)((it8297_info.CalStrip1 >> 16) & 0xFF);
                    Cal_For_DStrip1.G = (byte)((it8297_info.CalStrip1 >> 8) & 0xFF);
                    Cal_For_DStrip1.B = (byte)(it8297_info.CalStrip1 & 0xFF);
                    argb20Obj1?.SetCalibrationValue(Cal_For_DStrip1);
                }
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex257]: Conver to IT8297_Info fail, " + e.Message);
            }
            finally
            {
                myIT8297GCHandle.Free();
            }
        }

        /// <summary>
        /// Parses the IT5711 0x61 response. CalStrip5 to CalStrip8 fill cal_strip_default at 0x14
        /// to 0x20, cal_strip is reset to the defaults again, and CalStrip5 to CalStrip7 become the
        /// colors for DStrip2 to DStrip4. CalStrip8 reaches only the default table.
        /// </summary>
        private void ByteArray_To_ExtStripCalInfo(byte[] ary)
        {
            GCHandle myExtCalGCHandle = GCHandle.Alloc(ary, GCHandleType.Pinned);

            try
            {
                ext_strip_cal_def = (CMD0x61_TABLE)Marshal.PtrToStructure(myExtCalGCHandle.AddrOfPinnedObject(), typeof(CMD0x61_TABLE));
                FillCalValue(ext_strip_cal_def.CalStrip5, 0x14);
                FillCalValue(ext_strip_cal_def.CalStrip6, 0x18);
                FillCalValue(ext_strip_cal_def.CalStrip7, 0x1C);
                FillCalValue(ext_strip_cal_def.CalStrip8, 0x20);

                //change DStrip0's calibration value to default in order to tuning on UI.
                Array.Copy(cal_strip_default, cal_strip, cal_strip.Length);

                Cal_For_DStrip2.R = (byte)((ext_strip_cal_def.CalStrip5 >> 16) & 0xFF);
                Cal_For_DStrip2.G = (byte)((ext_strip_cal_def.CalStrip5 >> 8) & 0xFF);
                Cal_For_DStrip2.B = (byte)(ext_strip_cal_def.CalStrip5 & 0xFF);
                // An exception at any of these calls is logged, and the later strips keep their
                // earlier colors.
                argb20Obj2.SetCalibrationValue(Cal_For_DStrip2);

                Cal_For_DStrip3.R = (byte)((ext_strip_cal_def.CalStrip6 >> 16) & 0xFF);
                Cal_For_DStrip3.G = (byte)((ext_strip_cal_def.CalStrip6 >> 8) & 0xFF);
                Cal_For_DStrip3.B = (byte)(ext_strip_cal_def.CalStrip6 & 0xFF);
                argb20Obj3.SetCalibrationValue(Cal_For_DStrip3);

                Cal_For_DStrip4.R = (byte)((ext_strip_cal_def.CalStrip7 >> 16) & 0xFF);
                Cal_For_DStrip4.G = (byte)((ext_strip_cal_def.CalStrip7 >> 8) & 0xFF);
                Cal_For_DStrip4.B = (byte)(ext_strip_cal_def.CalStrip7 & 0xFF);
                argb20Obj4.SetCalibrationValue(Cal_For_DStrip4);
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex258]: Conver to CMD0x61_TABLE fail, " + e.Message);
            }
            finally
            {
                myExtCalGCHandle.Free();
            }
        }

        private bool AllOnBoard_DLED_MB()
        {
            // True only for four MbId2 and m_LedId pairs; ByteArray_To_IT8297_Info uses the result
            // to choose the SetDLedOutputCount1 arguments.
            bool bRet = false;

            if (((MbId2 == MBIdentify.ULTRA_GAMING) && (m_LedId == 0x260005F)) ||
                ((MbId2 == MBIdentify.B460_PRO_ACE) && (m_LedId == 0x24001DF)) ||
                ((MbId2 == MBIdentify.SELTEVIA_G2) && (m_LedId == 0x23001DF))     ||
                ((MbId2 == MBIdentify.G2_EXT)   && (m_LedId == 0x29001DF))
               ) //These boards only need to supply 5V from 5V_Aux pin.
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Writes uVal into four bytes of cal_strip_default from start_idx, low byte first.
        /// Example: 0x11223344 at 4 gives [4]=0x44, [5]=0x33, [6]=0x22 and [7]=0x11. start_idx + 3
        /// must lie inside the array.
        /// </summary>
        private void FillCalValue(UInt32 uVal, int start_idx)
        {
            for (int i = 0; i < 4; i++)
            {
                int index = i * 8;
                byte val = (byte)(uVal >> index);
                cal_strip_default[start_idx + i] = val;
            }
        }

        /// <summary>
        /// Reverses the byte order of it8297_info.FW_Ver into uFwVer, so it must run after
        /// ByteArray_To_IT8297_Info. On a little-endian machine 0x01020304 becomes 0x04030201.
        /// Returns false and leaves uFwVer unchanged when uConnected holds ERROR_INVALID_OPERATION
        /// or the conversion throws.
        /// </summary>
        private bool GetFwVersion()
        {
            bool bRet = true;
            byte[] val_bytes;

            if (uConnected == ERROR_INVALID_OPERATION) { return false; }

            try
            {
                val_bytes = BitConverter.GetBytes(it8297_info.FW_Ver);
                Array.Reverse(val_bytes);
                uFwVer = BitConverter.ToUInt32(val_bytes, 0);
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex624]: GetFwVersion() fail, " + e.Message, true);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Serializes setting_data into setting_buf after 0xCC and a command byte chosen from
        /// iDivis, then sends it. -1 and 0 both give 0x20, 1 to 7 give 0x20 + iDivis, and 8 and up
        /// give 0x90 + (iDivis - 8). Example: 9 gives 0x91.
        /// </summary>
        private uint write_to_mcu(int iDivis = -1)
        {
            uint uRet = 0;
            if (uConnected == ERROR_INVALID_OPERATION) { return ERROR_INVALID_OPERATION; }
            // Divisions above 7 are accepted only from MixType1 upward, and then only up to 10.
            int iMaxStrip = (LedCtrlBy >= LED_CTRL_BY.MixType1) ? 10 : 7;

            try
            {
                // The struct is copied through a temporary unmanaged block to get its raw bytes.
                // setting_buf must have room for those bytes after the two header bytes.
                int rawsize = Marshal.SizeOf(typeof(DataFormat_8297));
                byte[] rawdata = new byte[rawsize];
                IntPtr rPtr = Marshal.AllocHGlobal(rawsize);
                Marshal.StructureToPtr(setting_data, rPtr, true);
                Marshal.Copy(rPtr, rawdata, 0, rawsize);
                Marshal.FreeHGlobal(rPtr);

                Array.Clear(setting_buf, 0, setting_buf.Length);
                setting_buf[0] = 0xCC;

                // This check runs after setting_buf was cleared, so a rejected division leaves the
                // buffer zero except for byte 0.
                if (iDivis > iMaxStrip) return ERROR_INVALID_OPERATION;

                if (iDivis == -1)
                {
                    setting_buf[1] = 0x20; // STRIP0
                }
                else if (iDivis < 8)
                {
                    setting_buf[1] = (byte)(0x20 + iDivis);
                }
                else
                {
                    setting_buf[1] = (byte)(0x90 + (iDivis - 8));
                }

                Array.Copy(rawdata, 0, setting_buf, 2, rawdata.Length);

                // Returns 0 only when the write reports 1; a failed write or any exception gives
                // ERROR_INVALID_OPERATION.
                if (InvkGHidApi.WriteDataToDevice(m_vid, m_pid, (byte)devHandle, setting_buf, (byte)uFeatureLength) != 1) uRet = ERROR_INVALID_OPERATION;
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex258]: write_to_mcu(), " + e.Message);
                uRet = ERROR_INVALID_OPERATION;
            }

            return uRet;
        }

        private int IsValid_Brightness(int bri)
        {
            // A brightness outside 0 to 9 falls back to 6; valid values pass through unchanged.
            if ((bri < 0) || (bri > 9)) { return 6; }
            return bri;
        }

        private int Valid_Speed(int _sp)
        {
            // A speed outside 0 to 9 falls back to the current sp_level instead of a fixed value.
            if (_sp >= 0 && _sp < 10) { return _sp; }
            return sp_level;
        }
    }
}
