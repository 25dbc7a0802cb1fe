/*
 * Controls a multi-division LED controller through InvkSMBCtrl calls to slave address 0xD0, and
 * keeps one DataFormat_8295 record per division in lstSData. The setters change records under
 * lockObj. ApplySetting then serializes every record, sends them as 32-byte blocks to the
 * registers in RegIndex and latches them through register 0x17; write_to_mcu only sends and Apply
 * only latches. The static GetFWVersion reads the firmware version and sets shared flags that
 * later calls check, so it must run before SetLedArray or Set_RGBStripLight_PinDefine can see the
 * real version. For software flash, SetLedEffect sets bPatchFlash, and Apply alternates the lit
 * image arr with the dark image off_arr, then lets FlashTimer repeat the burst each cycle. Scene
 * programs in lstSCMD run as one pool task each and step a division through scenes and transitions
 * until StopSceneTask cancels them.
 */
namespace RgbMotherboard.IT8295
{
    #region using directives

    using Microsoft.Win32;

    using RgbCommon;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;

    #endregion

    /// <summary>
    /// Summary description for MCU.
    /// </summary>
    internal class MCU_8295
    {
        #region constants
        /// <summary>
        /// Status codes returned by the methods here. ERROR_INVALID_OPERATION has the value of the
        /// Win32 code of that name (4317) and marks rejected input or a failed step.
        /// </summary>
        internal const uint ERROR_SUCCESS = 0;
        internal const uint ERROR_INVALID_OPERATION = 0x000010DD;
        /// <summary>
        /// Slave address passed to every InvkSMBCtrl call in this class, for the firmware version
        /// read as well as for record writes, latches and single commands.
        /// </summary>
        internal const byte IT2958_slvAddr = 0xD0;

        /// <summary>
        /// Brightness levels 0..9 map to MaxBrightness values by index: level 0 gives 15, level 4
        /// gives 50, level 9 gives 100. Most callers clamp or validate the level first.
        /// AdvancedSetMode and the ScenesData overload of SetDivLedMode index with the value they
        /// were given.
        /// </summary>
        public static byte[] LedBrightness = {15, 20, 30, 40, 50, 60, 70, 80, 90, 100};
        /// <summary>
        /// Shared by all instances. GetFWVersion sets 1 for versions 0x0001xxxx; 3, 4 or 2 inside
        /// 0x0002xxxx; and 5 for 0x0003xxxx. Any other version, or a failed read, leaves the
        /// previous value.
        /// </summary>
        public static int it8295_fw_ver = -1;   //-1 -> initial
        public static bool bSpXmlLoaded = false;
        /// <summary>
        /// Set to true by GetFWVersion for 1.x and 3.x versions and for 2.x versions other than the
        /// three it matches by value. Nothing in this class sets it back to false.
        /// </summary>
        public static bool bNeedPatchFlash = false;
        /// <summary>
        /// Raw version from the last successful GetFWVersion read. Set_RGBStripLight_PinDefine uses
        /// it to choose how many pin-table bytes to send; it stays 0 until a read succeeds.
        /// </summary>
        private static uint uFWVer = 0;
        #endregion

        #region private members
        /// <summary>
        /// Serialized copy of lstSData. ApplySetting and write_to_mcu rebuild it before writing,
        /// and FlashAction(1) and PatchFlashTask send it as the lit frame.
        /// </summary>
        private byte[] arr;
        /// <summary>
        /// Serialized copy of the default records, built once in the constructor. FlashAction(0)
        /// sends it as the dark phase of the software flash; later changes to lstSData do not reach
        /// it.
        /// </summary>
        private byte[] off_arr;
        /// <summary>
        /// Frame built by PrepareFlashPatch, with every division set to mode 0x04 and its RGB
        /// cleared. PatchFlashTask alternates it with arr.
        /// </summary>
        private byte[] patchArr;
        /// <summary>
        /// Dummy by-reference byte for MCU_Rw calls that write a single value and read nothing
        /// back.
        /// </summary>
        private byte pNull = 0;
        /// <summary>
        /// Target register for each 32-byte block: block i of a serialized buffer goes to
        /// RegIndex[i]. The write loops send NumOfDivs / 2 blocks, so ten divisions use all five
        /// registers.
        /// </summary>
        private byte[] RegIndex = new byte[] { 0x20, 0x22, 0x24, 0x26, 0x28 };

        /// <summary>
        /// Lit and dark windows in milliseconds, computed per record by PrepareFlashPatch, so the
        /// values of the last record checked remain. PatchFlashTask sleeps each of them minus 20 ms
        /// before it switches frames.
        /// </summary>
        private int iPatchT1;
        private int iPatchT2;
        /// <summary>
        /// Software-flash timings in milliseconds, all taken from record 0 by PrepareFlashPatch2.
        /// Apply and FlasgTimer_Tick sleep iFlashOnTime after each lit write and iFlashOffTime
        /// after each dark write; PatchFlashTask2 also rests iFlashCycleTime between bursts.
        /// </summary>
        private int iFlashOnTime;
        private int iFlashOffTime;
        private int iFlashCycleTime;
        /// <summary>
        /// Timing index 0..9 into the LEDTiming tables for SetLedMode, SetDivLedMode and SetSpeed.
        /// It starts at 9 and changes only through LSpeed, which stores it without a range check.
        /// </summary>
        private int speed = 9;

        /// <summary>
        /// Byte length of all serialized records, that is the record count times structSize.
        /// CopyToArray allocates exactly this much unmanaged memory and copies this many bytes out.
        /// </summary>
        private int setting_ary_size;
        /// <summary>
        /// Bits 20..23 of the LED id, set in the constructor. The Wave branches use it together
        /// with the board identifier to decide which divisions keep the wave effect.
        /// </summary>
        private uint mLedFuncType;
        private uint mLedId;
        /// <summary>
        /// bStartScenes gates StartSceneTasks, and StopSceneTask clears it. bSceneRunning is true
        /// from the moment SceneTasks has launched its tasks until they have all ended, and
        /// StopSceneTask polls it.
        /// </summary>
        private bool bStartScenes;
        private bool bSceneRunning;
        /// <summary>
        /// bNew1 marks an object created with 9 divisions (padded to 10) and bNew2 one created with
        /// 10. LatchSettings uses them to choose a 16-bit latch mask instead of a byte.
        /// </summary>
        private bool bNew1;
        private bool bNew2;
        /// <summary>
        /// Requests the software flash. SetLedEffect sets it for the software-flash and beat modes,
        /// and Apply then starts the burst and the timer. ApplySetting clears it only while a patch
        /// task is running, so that task can leave its loop.
        /// </summary>
        private bool bPatchFlash;

        /// <summary>
        /// One record per division, in division order. Every edit reads an entry, changes it and
        /// stores it back by index; if DataFormat_8295 is a value type, that store-back is what
        /// makes the change stick.
        /// </summary>
        private List<DataFormat_8295> lstSData;
        /// <summary>
        /// Working copy of lstSData, used only by PrepareFlashPatch to build patchArr without
        /// changing the live records.
        /// </summary>
        private List<DataFormat_8295> lstPatchFlashData;

        /// <summary>
        /// Default strip pin table of four bytes per division, starting at division 4, read by
        /// GetCalibrationValue with blue, green and red at offsets 0, 1 and 2 of each group. The
        /// constructor may overwrite it with one of the tables below.
        /// </summary>
        private byte[] defValueArry = { 0x2, 0x1, 0x0, 0x3, 0x2, 0x1, 0x0, 0x3, 0x0, 0x1, 0x2, 0x3, 0x0, 0x2, 0x1, 0x3, 0x0, 0x2, 0x1, 0x3 };

        /// <summary>
        /// Replacement table that the constructor copies over defValueArry and LedStripSetting for
        /// one board identifier and LED id pair.
        /// </summary>
        private byte[] defValueArry1 = { 0x0, 0x1, 0x2, 0x3, 0x2, 0x1, 0x0, 0x3, 0x0, 0x1, 0x2, 0x3, 0x0, 0x2, 0x1, 0x3, 0x0, 0x1, 0x2, 0x3 };

        private byte[] defValueArry_for_AX470 = { 0x2, 0x1, 0x0, 0x3, 0x2, 0x1, 0x0, 0x3, 0x0, 0x1, 0x2, 0x3, 0x0, 0x1, 0x2, 0x3, 0x0, 0x2, 0x1, 0x3 };//This array is for enabling STRIP_LED1 on MID channel at the Intel platform
        /// <summary>
        /// Working pin table that GetCalibrationValue changes and Set_RGBStripLight_PinDefine(1)
        /// sends to register 0x19. It starts equal to the default table; the constructor swaps both
        /// together.
        /// </summary>
        private byte[] LedStripSetting = { 0x2, 0x1, 0x0, 0x3, 0x2, 0x1, 0x0, 0x3, 0x0, 0x1, 0x2, 0x3, 0x0, 0x2, 0x1, 0x3, 0x0, 0x2, 0x1, 0x3 };
        /// <summary>
        /// Brightness level reused by the Flash and Transition branches of the setters. The initial
        /// 100 is outside 0..9, so those branches use LedBrightness[9] until SetBrightness or
        /// StartTransition stores a level.
        /// </summary>
        private byte bright_level = 100;


        /// <summary>
        /// Board identifier from the caller. It selects the pin table in the constructor and the
        /// divisions that keep Wave in the Wave branches.
        /// </summary>
        RgbCommon.MBIdentify MbId = 0;

        /// <summary>
        /// Both start at -1. NumOfDivs stays -1 when the constructor returns early, which
        /// ezSetColor checks. calibr_divis stays -1 until SetCalibrationDivis runs, which
        /// GetCalibrationValue and Show_WLight check.
        /// </summary>
        private int NumOfDivs = -1;
        private int calibr_divis = -1;

        /// <summary>
        /// Number of lit/dark bursts per flash cycle, copied from CtrlVal0 by PrepareFlashPatch2.
        /// The setters store 1 for single flash and 2 for the double variants.
        /// </summary>
        private int iFlashCount = 1;
        /// <summary>
        /// Marshaled size of one record. Record i sits at byte offset i * structSize in every
        /// serialized buffer.
        /// </summary>
        private int structSize = Marshal.SizeOf(typeof(DataFormat_8295));

        private string curPath = "";

        /// <summary>
        /// Layout entries that map a position (zIdx) to a record index (mapTo) and an mcu_idx.
        /// GetDivisionMapping reads them for AdvancedSetMode.
        /// </summary>
        private List<RgbCommon.LED_LAYOUT> lstMapp = new List<RgbCommon.LED_LAYOUT>();
        /// <summary>
        /// Advanced per-position settings. CopyLedParam or jsAdvancedSetMode replace them, and
        /// GetLedParamList hands out a copy.
        /// </summary>
        private List<RgbCommon.LEDParam> m_lstAdvSetting95 = new List<RgbCommon.LEDParam>();
        /// <summary>
        /// Scene programs, one per scene task. SceneTasks clears the list once all its tasks have
        /// ended.
        /// </summary>
        private List<SceneModeData_8295> lstSCMD = new List<SceneModeData_8295>();

        /// <summary>
        /// Guards record edits and hardware writes across callers, the FlashTimer handler and the
        /// scene tasks. ezSetColor, SetLedEffect, SetLedMode, both SetDivLedMode overloads,
        /// SetBrightness, Run_Random and SetSpeed take it; AdvancedSetMode, disable_digital_strip
        /// and SwitchWhiteLight do not. It is re-entrant, so a setter that calls ApplySetting or
        /// Apply while holding it does not block itself.
        /// </summary>
        private object lockObj = new object();
        /// <summary>
        /// Created by SceneTasks for each run, then disposed and set to null when the run ends.
        /// StopSceneTask cancels it only while bSceneRunning is true.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// After Apply starts a software flash, this timer repeats the on/off burst once per flash
        /// cycle. Apply, ApplySetting and Disabled_Flash_Timer stop it.
        /// </summary>
        private System.Timers.Timer FlashTimer = new System.Timers.Timer();
        /// <summary>
        /// Timer interval in milliseconds, copied from wTime_base2 of record 0 by
        /// PrepareFlashPatch2.
        /// </summary>
        private int iFlashCycle;

        /// <summary>
        /// Set by GetFWVersion to None when the read fails or the version is not one of the two
        /// values it matches, and to Ver1 for those two. SetLedArray works only with Ver1.
        /// </summary>
        public static ArrayCtrl LedArrayCtrl { get; private set; }

        /// <summary>
        /// Get/Set running mode  
        /// </summary>
        public LMode_8295 RunningMode { get; private set; }

        /// <summary>
        /// Setting the speed rewrites the timing of every record that runs Pulse, Flash, DFlash,
        /// Cycle or Wave, and SetSpeed applies them at once. The value is stored unchecked and
        /// later used as a table index, so it must stay in 0..9.
        /// </summary>
        public int LSpeed
        {
            get
            {
                return speed;
            }

            set
            {
                speed = value;
                SetSpeed();
            }
        }
        #endregion

        #region class constructor
        /// <summary>
        /// Builds NumOfDivs default records and their serialized images. The function type comes
        /// from bits 20..23 of uLedId. If it is 0, or iNumOfDiv is below 1, the constructor returns
        /// early: lstSData stays null, NumOfDivs stays -1 and the timer handler is not attached, so
        /// the setters later return ERROR_INVALID_OPERATION.
        /// </summary>
        public MCU_8295(uint uLedId, int iNumOfDiv, RgbCommon.MBIdentify _mbid, string cur_path)
        {
            uint motherBoardName = 0x00000000;
            mLedId = uLedId;
            // Example: 0x0170005F shifted right by 20 is 0x17, and masking with 0x0F leaves 7;
            // 0x0130007F leaves 3.
            motherBoardName = (uLedId >> 20) & 0x0F;
            if (motherBoardName == 0 || iNumOfDiv < 1)
            {
                return;
            }
            this.MbId = _mbid;
            NumOfDivs = iNumOfDiv;
            mLedFuncType = motherBoardName;
            RunningMode = LMode_8295.Static;
            this.curPath = cur_path;
            // With 9 records the write loops (NumOfDivs / 2) would send four blocks. Padding to 10
            // makes them send five, and bNew1 keeps the original count for the 9-bit latch mask.
            if (NumOfDivs == 9)
            {
                NumOfDivs++;
                this.bNew1 = true;
            }
            else if (NumOfDivs == 10)
            {
                this.bNew2 = true;
            }

            // Every division starts from the same default record. These defaults also become
            // off_arr below.
            lstSData = new List<DataFormat_8295>(NumOfDivs);
            for (int iIndex = 0; iIndex < NumOfDivs; iIndex++)
            {
                DataFormat_8295 dfDefault = new DataFormat_8295(0x04, 100, 0, 0, 0, 0, 0, 0, 0);
                lstSData.Add(dfDefault);
            }

            DataFormat_8295[] dfAry = lstSData.ToArray();
            // Example: 10 records give setting_ary_size = 10 * structSize. arr is allocated here
            // but is filled only by the first ApplySetting or write_to_mcu.
            setting_ary_size = dfAry.Length * structSize;
            this.arr = new byte[setting_ary_size];
            this.off_arr = new byte[setting_ary_size];
            // off_arr is serialized now from the defaults and is not refreshed anywhere else in
            // this class, so the dark flash frame always shows these defaults.
            CopyToArray(dfAry, ref off_arr);

            // For this LED id on this board identifier, and for the second pair below, both the
            // default and the working pin tables are replaced before any calibration uses them.
            // Array.Copy copies all 20 bytes.
            if ((this.MbId == RgbCommon.MBIdentify.AX470) && mLedId == 0x0170005F)
            {
                Array.Copy(defValueArry_for_AX470, defValueArry, 20);
                Array.Copy(defValueArry_for_AX470, LedStripSetting, 20);
            }
            if ((this.MbId == RgbCommon.MBIdentify.TRX40_CYSARIA) && mLedId == 0x0130007F)
            {
                Array.Copy(defValueArry1, defValueArry, 20);
                Array.Copy(defValueArry1, LedStripSetting, 20);
            }
            // The handler runs on a thread-pool thread each time the interval elapses, and
            // takes lockObj.
            FlashTimer.Elapsed += new ElapsedEventHandler(FlasgTimer_Tick);
        }
        #endregion

        /// <summary>
        /// Replaces the RGB part of every record, or only record iDivis when it is not -1, and
        /// keeps each record's top byte, which SwitchWhiteLight sets and clears. Black also moves
        /// records out of effect modes into Static and leaves Static, Pulse, Flash and Off records
        /// as they are. With bApplyNow it writes and latches all records, yet it returns 0 whatever
        /// ApplySetting reports.
        /// </summary>
        public uint ezSetColor(Color _c, int iDivis = -1, bool bApplyNow = true)
        {
            uint ret = 0;
            bool bUseStatic = false;

            // NumOfDivs below 1 means the constructor returned early and lstSData was never
            // created.
            if (NumOfDivs < 1)
            {
                return ERROR_INVALID_OPERATION;
            }

            if (_c == Color.Black)
            {
                bUseStatic = true;
            }

            lock (lockObj)
            {
                for (int iIndex = 0; iIndex < lstSData.Count; iIndex++)
                {
                    DataFormat_8295 df = lstSData[iIndex];
                    if (iDivis == -1 || iIndex == iDivis)
                    {
                        // Example: a record holding 0xFF112233 with Color.Red (ARGB 0xFFFF0000).
                        // The mask keeps 0xFF000000, the color masked to 0x00FF0000 is ORed in,
                        // and the result is 0xFFFF0000. The Color's own alpha never reaches the
                        // record.
                        df.dwColor &= 0xFF000000;
                        uint color = (uint)_c.ToArgb();
                        color &= 0x00FFFFFF;
                        df.dwColor |= color;
                        // Only effect modes are forced to Static. A black Pulse or Flash record
                        // keeps its mode and timing, so it keeps running with a black color.
                        if (bUseStatic && df.Mode_Sel != (byte)LMode_8295.Static && df.Mode_Sel != (byte)LMode_8295.Pulse && df.Mode_Sel != (byte)LMode_8295.Flash && df.Mode_Sel != (byte)LMode_8295.Off)
                        {
                            df.Mode_Sel = (byte)LMode_8295.Static;
                        }
                        lstSData[iIndex] = df;
                    }
                }

                if (bApplyNow)
                {
                    LogFile.wrLog("[msg_420]: 8295 ezSetColor() - ApplySetting is called.", false);
                    ApplySetting();
                }
            }

            return ret;
        }


        #region public members for Cid7: IT8295
        /// <summary>
        /// 
        /// </summary>
        /// <returns>Return FW Version</returns>
        public static uint GetFWVersion()
        {
            // Reads four bytes from register 0x30, turns them into a 32-bit version with the first
            // byte most significant, and classifies the result into the static flags. LedArrayCtrl
            // is reset first, so a failed read leaves it at None while it8295_fw_ver and
            // bNeedPatchFlash keep their earlier values; the failure returns 0.
            byte[] fvBytes = new byte[4];
            byte cSize = 4;
            byte[] wtBuff = new byte[4] { 0, 0, 0, 0 };
            LedArrayCtrl = ArrayCtrl.None;
            if (InvkSMBCtrl.IT8295_Block_RW(IT2958_slvAddr, 0x30, ref cSize, wtBuff, 1, 0x00000000) != ERROR_SUCCESS)
            {
                LogFile.wrLog("[err_151]: 8295 GetFWVersion() fail.", false);
                return 0;
            }

            int idx = 3;
            // Reverses the byte order so that BitConverter, which reads in machine order on a
            // little-endian machine, yields a big-endian value. Example: bytes {0x00, 0x02, 0x01,
            // 0x00} become 0x00020100, which is 131328.
            for (int i = 0; i < wtBuff.Length; i++)
            {
                fvBytes[idx] = wtBuff[i];
                idx--;
            }

            uFWVer = BitConverter.ToUInt32(fvBytes, 0);
            // Each range covers one value of bits 16..23. 0x00010000..0x0001FFFF gives level 1 and
            // 0x0003xxxx gives 5. A version below 0x00010000, or from 0x00040000 up, changes no
            // flag.
            if (uFWVer >= 0x00010000 && uFWVer < 0x00020000)    //V1.x.x
            {
                it8295_fw_ver = 1;
                MCU_8295.bNeedPatchFlash = true;
            }
            else if (uFWVer >= 0x00020000 && uFWVer < 0x00030000)  //V2.x.x
            {
                //131328, 131585, 131840
                switch (uFWVer)
                {
                    // Three exact 2.x values get their own level. 131328 (0x00020100) and 131585
                    // (0x00020201) give level 3 and enable Ver1 LED array control. 131840
                    // (0x00020300) gives level 4 without it. Every other 2.x value gives level 2
                    // and sets bNeedPatchFlash.
                    case 131328:
                    case 131585: //V2.0.0, V2.1.1
                        it8295_fw_ver = 3;
                        LedArrayCtrl = ArrayCtrl.Ver1;
                        break;
                    case 131840:  //V2.2.0
                        it8295_fw_ver = 4;
                        break;
                    default:
                        MCU_8295.bNeedPatchFlash = true;
                        it8295_fw_ver = 2;
                        break;
                }
            }
            else if (uFWVer >= 0x00030000 && uFWVer < 0x00040000)
            {
                MCU_8295.bNeedPatchFlash = true;
                it8295_fw_ver = 5;  //V3.x.x
            }
            // The raw value is returned even when it fell outside every range.
            return uFWVer;
        }

        /// <summary>
        /// Stores a new list holding the same entries, so later additions or removals in the
        /// caller's list do not change this mapping.
        /// </summary>
        public void CopyLayoutInfo(List<RgbCommon.LED_LAYOUT> _list)
        {
            this.lstMapp = _list.ToList();
        }

        /// <summary>
        /// Same copying rule for the advanced settings that GetLedParamList later returns.
        /// </summary>
        public void CopyLedParam(List<RgbCommon.LEDParam> _list)
        {
            this.m_lstAdvSetting95 = _list.ToList();
        }

        /// <summary>
        /// Turns everything, or one division, off by selecting Static with color 0 and white-light
        /// state 0, which clears the whole dwColor including the top byte, and then applies at
        /// once. The result of the call is not passed back, so this returns 0.
        /// </summary>
        public uint TurnOffLed(int iDivs = -1)
        {
            uint ret = 0;

            if (iDivs == -1)
            {
                SetLedMode(LMode_8295.Static, 0, true, 0, true);
            }
            else
            {
                // The per-division path writes all records but latches only that division's bit,
                // through ApplySetting(iDivs).
                SetDivLedMode(iDivs, LMode_8295.Static, 0, 0, 0, true, true);
            }

            return ret;
        }

        /// <summary>
        /// Sets one mode on all records in two passes per record. The first switch picks the stored
        /// Mode_Sel and fills timing for the software-flash, beat and AllWave modes; the second
        /// fills timing and brightness for the hardware modes. A speed, iColor or Brightness of -1
        /// keeps the record's current value. All records are then written without latching, and
        /// Apply latches them only when bApplyNow is set.
        /// </summary>
        public uint SetLedEffect(LMode_8295 mode, int iColor, int speed, int Brightness, bool bApplyNow = false)
        {
            uint ret = 0;
            bool bSetting = true;     //if the setting is valid or not.

            if (lstSData == null || lstSData.Count < 1)
            {
                return ERROR_INVALID_OPERATION;
            }

            // Cleared up front, so only the software-flash and beat modes below leave the flag set
            // for Apply to act on.
            bPatchFlash = false;

            lock (lockObj)
            {
                for (int i = 0; i < lstSData.Count; i++)
                {
                    DataFormat_8295 df = lstSData[i];
                    switch (mode)
                    {
                        // DFlash is stored as Flash. The second switch gives it DFlashTiming and a
                        // CtrlVal0 of 2.
                        case LMode_8295.DFlash:
                            df.Mode_Sel = (byte)LMode_8295.Flash;
                            break;
                        // Software flash: the chip holds mode 0x04 and Apply drives the blinking
                        // by rewriting arr and off_arr. The timing fields still get the flash
                        // values, because PrepareFlashPatch2 reads its on, off and cycle times
                        // from them.
                        case LMode_8295.FlashBySw:
                        case LMode_8295.DFlashBySw:
                            bPatchFlash = true;
                            df.Mode_Sel = 0x04;  //Static Color Task switch to Sw flash
                            // speed here is the parameter, not the field. After the first record
                            // it already holds the clamped value, so later records use the same
                            // index. Example: 12 becomes 9.
                            if (speed != -1)
                            {
                                speed = IsValid_Speed(speed);
                                if (mode == LMode_8295.FlashBySw)
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.FlashTiming[speed, 0];
                                    df.wTime_base1 = (ushort)LEDTiming.FlashTiming[speed, 1];
                                    df.wTime_base2 = (ushort)LEDTiming.FlashTiming[speed, 2];
                                }
                                else
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.DFlashTiming[speed, 0];
                                    df.wTime_base1 = (ushort)LEDTiming.DFlashTiming[speed, 1];
                                    df.wTime_base2 = (ushort)LEDTiming.DFlashTiming[speed, 2];
                                }
                            }

                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                df.MaxBrightness = MCU_8295.LedBrightness[Brightness];
                            }

                            // CtrlVal0 is the burst count that PrepareFlashPatch2 reads: 1 for
                            // FlashBySw, 2 for DFlashBySw.
                            if (mode == LMode_8295.FlashBySw)
                            {
                                df.CtrlVal0 = 0x01;
                            }
                            else
                            {
                                df.CtrlVal0 = 0x02;
                            }
                            break;
                        // The beat variants store SingleStatic instead of 0x04. They use the same
                        // timing and burst-count fields and also set bPatchFlash.
                        case LMode_8295.FlashUseBeatMode:
                        case LMode_8295.DFlashUseBeatMode:
                            bPatchFlash = true;
                            df.Mode_Sel = (byte)LMode_8295.SingleStatic;  //Single Static
                            if (speed != -1)
                            {
                                speed = IsValid_Speed(speed);
                                if (mode == LMode_8295.FlashUseBeatMode)
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.FlashTiming[speed, 0];
                                    df.wTime_base1 = (ushort)LEDTiming.FlashTiming[speed, 1];
                                    df.wTime_base2 = (ushort)LEDTiming.FlashTiming[speed, 2];
                                }
                                else
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.DFlashTiming[speed, 0];
                                    df.wTime_base1 = (ushort)LEDTiming.DFlashTiming[speed, 1];
                                    df.wTime_base2 = (ushort)LEDTiming.DFlashTiming[speed, 2];
                                }
                            }

                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                df.MaxBrightness = MCU_8295.LedBrightness[Brightness];
                            }

                            if (mode == LMode_8295.FlashUseBeatMode)
                            {
                                df.CtrlVal0 = 0x01;
                            }
                            else
                            {
                                df.CtrlVal0 = 0x02;
                            }
                            break;
                        // AllWave puts every record in Wave with the same timing. The second
                        // switch has no AllWave case, so no division is excluded, unlike with
                        // Wave. speed is used as an index here without clamping.
                        case LMode_8295.AllWave:
                            df.Mode_Sel = (byte)LMode_8295.Wave;
                            if (speed != -1)
                            {
                                df.wTime_base0 = (ushort)LEDTiming.WaveTiming[speed];
                            }
                            break;
                        default:
                            df.Mode_Sel = (byte)mode;
                            break;
                    }

                    // Example: iColor 0x00336699 keeps the record's top byte and sets the low
                    // three bytes to 33 66 99. Bits above 24 in iColor are dropped.
                    if (iColor != -1)
                    {
                        df.dwColor &= 0xFF000000;
                        iColor &= 0x00FFFFFF;
                        df.dwColor |= (uint)iColor;
                    }

                    switch (mode)
                    {
                        case LMode_8295.Static:
                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                df.MaxBrightness = MCU_8295.LedBrightness[Brightness];
                            }
                            break;
                        // Pulse ignores Brightness and runs at MaxBrightness 90, with its two
                        // timing words from PluseTiming.
                        case LMode_8295.Pulse:
                            if (speed != -1)
                            {
                                speed = IsValid_Speed(speed);
                                df.wTime_base0 = (ushort)LEDTiming.PluseTiming[speed, 0];
                                df.wTime_base1 = (ushort)LEDTiming.PluseTiming[speed, 1];
                            }
                            df.MaxBrightness = 90;
                            break;
                        // Cycle uses full brightness, and CtrlVal1 is reset to 0.
                        case LMode_8295.Cycle:
                            if (speed != -1)
                            {
                                speed = IsValid_Speed(speed);
                                df.wTime_base0 = (ushort)LEDTiming.CycleTiming[speed];
                            }
                            df.MaxBrightness = 100;
                            df.CtrlVal0 = 0x7;  // time takens for each piece of fixed color
                            df.CtrlVal1 = 0x00;
                            break;
                        case LMode_8295.Flash:
                        case LMode_8295.DFlash:
                            if (speed != -1)
                            {
                                speed = IsValid_Speed(speed);
                                if (mode == LMode_8295.Flash)
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.FlashTiming[speed, 0];
                                    df.wTime_base1 = (ushort)LEDTiming.FlashTiming[speed, 1];
                                    df.wTime_base2 = (ushort)LEDTiming.FlashTiming[speed, 2];
                                }
                                else
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.DFlashTiming[speed, 0];
                                    df.wTime_base1 = (ushort)LEDTiming.DFlashTiming[speed, 1];
                                    df.wTime_base2 = (ushort)LEDTiming.DFlashTiming[speed, 2];
                                }
                            }
                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                df.MaxBrightness = MCU_8295.LedBrightness[Brightness];
                            }

                            if (mode == LMode_8295.Flash)
                            {
                                df.CtrlVal0 = 0x01;
                            }
                            else
                            {
                                df.CtrlVal0 = 0x02;
                            }
                            break;
                        // Only some divisions keep the wave. With function type 1, 2 or 4 only
                        // record 5 keeps it; with 3, 5 or 7 only records 6 and 7 keep it. Every
                        // other record turns to mode 0x04 with its RGB cleared and its top byte
                        // kept. For other function types every record stays in Wave with its
                        // earlier timing. The wave records use WaveTiming[7] whatever speed was
                        // given.
                        case LMode_8295.Wave:
                            if (mLedFuncType == 0x1 || mLedFuncType == 0x2 || mLedFuncType == 0x4)
                            {
                                if (i == 5)
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.WaveTiming[7];
                                    df.CtrlVal0 = 0;
                                }
                                else
                                {
                                    df.Mode_Sel = 0x04;
                                    df.dwColor &= 0xFF000000;
                                }
                            }
                            else if (mLedFuncType == 0x3 || mLedFuncType == 0x5 || mLedFuncType == 0x7)
                            {
                                if (i == 6 || i == 7)
                                {
                                    df.MaxBrightness = 100;
                                    df.wTime_base0 = (ushort)LEDTiming.WaveTiming[7];
                                    df.CtrlVal0 = 0;
                                }
                                else
                                {
                                    df.Mode_Sel = 0x04;
                                    df.dwColor &= 0xFF000000;
                                }
                            }
                            break;
                        // Transition gets a fixed 1000 in wTime_base0 here. SetDivLedMode derives
                        // it from a count of seconds instead.
                        case LMode_8295.Transition:
                            df.wTime_base0 = 1000;
                            if (Brightness != -1)
                            {
                                Brightness = IsValid_Brightness(Brightness);
                                df.MaxBrightness = MCU_8295.LedBrightness[Brightness];
                            }
                            break;
                        case LMode_8295.Music:
                            break;
                        case LMode_8295.Random:
                            break;
                        case LMode_8295.Intelligent:
                            break;
                        case LMode_8295.Demo:
                            break;
                    }

                    lstSData[i] = df;
                }

                // write_to_mcu sends all blocks without latching. Apply then latches all divisions
                // and, when bPatchFlash is set, starts the software flash, so the first burst runs
                // while lockObj is held.
                if (bSetting)
                {
                    ret = this.write_to_mcu();
                    if (bApplyNow)
                    {
                        ret = Apply();
                    }
                }
            }
            // Returns the result of the last hardware step: Apply's when bApplyNow is set,
            // otherwise write_to_mcu's.
            return ret;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="uColor"></param>
        /// <param name="bSetColor">for white light control, uColor is dont care</param>
        /// <param name="iWLightState">for white light control, the direction Off, On, Normal</param>
        /// <returns></returns>
        public uint SetLedMode(LMode_8295 mode, uint uColor, bool bSetColor = false, int iWLightState = -1, bool bApplyNow = false)
        {
            // Applies mode to all records using the speed and bright_level fields rather than
            // parameters. Colors change only with bSetColor, and iWLightState then decides the top
            // byte. RunningMode is updated whenever ret stays 0, which includes bApplyNow false,
            // when nothing was sent to the chip.
            uint ret = 0;

            if (lstSData == null || lstSData.Count < 1)
            {
                return ERROR_INVALID_OPERATION;
            }

            lock (lockObj)
            {
                for (int iCount = 0; iCount < lstSData.Count; iCount++)
                {
                    DataFormat_8295 dfTemp = lstSData[iCount];
                    byte bMode;
                    // DFlash is stored as Flash and set apart only by CtrlVal0 = 2 below. Unlike
                    // SetLedEffect, both use FlashTiming here.
                    if (mode == LMode_8295.DFlash)
                    {
                        bMode = (byte)LMode_8295.Flash;
                    }
                    else
                    {
                        bMode = (byte)mode;
                    }

                    dfTemp.Mode_Sel = bMode;
                    if (bSetColor)
                    {
                        // State 0 clears the whole color word before adding the RGB, state 1
                        // forces the top byte to 0xFF, and any other state keeps the old top byte.
                        // Example: uColor 0x00123456 gives 0xFF123456 with state 1 and 0x00123456
                        // with state 0.
                        switch (iWLightState)
                        {
                            case 0: //Turn off
                                dfTemp.dwColor = 0;
                                uColor &= 0x00FFFFFF;
                                dfTemp.dwColor |= uColor;
                                break;
                            case 1: //Turn on
                                dfTemp.dwColor = 0xFF000000;
                                uColor &= 0x00FFFFFF;
                                dfTemp.dwColor |= uColor;
                                break;
                            default:    //normal
                                dfTemp.dwColor &= 0xFF000000;
                                uColor &= 0x00FFFFFF;
                                dfTemp.dwColor |= uColor;
                                break;
                        }
                    }

                    switch (mode)
                    {
                        case LMode_8295.Pulse:
                            dfTemp.wTime_base0 = (ushort)LEDTiming.PluseTiming[speed, 0];
                            dfTemp.wTime_base1 = (ushort)LEDTiming.PluseTiming[speed, 1];
                            dfTemp.MaxBrightness = 90;
                            break;
                        case LMode_8295.Cycle:
                            dfTemp.wTime_base0 = (ushort)LEDTiming.CycleTiming[speed];
                            dfTemp.MaxBrightness = 100;
                            dfTemp.CtrlVal0 = 0x7;  // time takens for each piece of fixed color
                            dfTemp.CtrlVal1 = 0x00;
                            break;
                        case LMode_8295.Flash:
                        case LMode_8295.DFlash:
                            dfTemp.wTime_base0 = (ushort)LEDTiming.FlashTiming[speed, 0];
                            dfTemp.wTime_base1 = (ushort)LEDTiming.FlashTiming[speed, 1];
                            dfTemp.wTime_base2 = (ushort)LEDTiming.FlashTiming[speed, 2];
                            // A bright_level outside 0..9, such as the initial 100, falls back to
                            // the last table entry, 100.
                            if (bright_level < 10)
                            {
                                dfTemp.MaxBrightness = MCU_8295.LedBrightness[bright_level];
                            }
                            else
                            {
                                dfTemp.MaxBrightness = MCU_8295.LedBrightness[9];
                            }

                            if (mode == LMode_8295.Flash)
                            {
                                dfTemp.CtrlVal0 = 0x01;
                            }
                            else
                            {
                                dfTemp.CtrlVal0 = 0x02;
                            }
                            break;
                        // Same division selection as in SetLedEffect, keyed on mLedFuncType and
                        // the record index. The wave records use WaveTiming[7], not the speed
                        // field.
                        case LMode_8295.Wave:
                            if (mLedFuncType == 0x1 || mLedFuncType == 0x2 || mLedFuncType == 0x4)
                            {
                                if (iCount == 5)
                                {
                                    dfTemp.wTime_base0 = (ushort)LEDTiming.WaveTiming[7];
                                    dfTemp.CtrlVal0 = 0;
                                }
                                else
                                {
                                    dfTemp.Mode_Sel = 0x04;
                                    dfTemp.dwColor &= 0xFF000000;
                                }
                            }
                            else if (mLedFuncType == 0x3 || mLedFuncType == 0x5 || mLedFuncType == 0x7)
                            {
                                if (iCount == 6 || iCount == 7)
                                {
                                    dfTemp.MaxBrightness = 100;
                                    dfTemp.wTime_base0 = (ushort)LEDTiming.WaveTiming[7];
                                    dfTemp.CtrlVal0 = 0;
                                }
                                else
                                {
                                    dfTemp.Mode_Sel = 0x04;
                                    dfTemp.dwColor &= 0xFF000000;
                                }
                            }
                            break;
                        case LMode_8295.Transition:
                            dfTemp.wTime_base0 = 1000;
                            if (bright_level < 10)
                            {
                                dfTemp.MaxBrightness = MCU_8295.LedBrightness[bright_level];
                            }
                            else
                            {
                                dfTemp.MaxBrightness = MCU_8295.LedBrightness[9];
                            }
                            break;
                        case LMode_8295.Music:
                            break;
                        case LMode_8295.Static:
                            break;
                        case LMode_8295.Random:
                            break;
                        case LMode_8295.Intelligent:
                            break;
                        case LMode_8295.Demo:
                            break;
                    }

                    lstSData[iCount] = dfTemp;
                }

                // Without bApplyNow the records change only in memory. A later ApplySetting,
                // SetSpeed or other applying call sends them.
                if (bApplyNow)
                {
                    ret = ApplySetting();
                }
            }

            if (ret == 0)
            {
                this.RunningMode = mode;
            }
            return ret;
        }

        /// <summary>
        /// Sets one division's record and, by default, writes all records and latches only that
        /// division's bit. Pulse, Cycle and Flash take their timing from the speed field, while
        /// Wave, StarSlide, Meteor, Shaking and Explode use fixed table rows. iDivis is not
        /// checked, so an index outside the list makes the list indexer throw inside the lock. The
        /// method returns 0 whatever ApplySetting reports.
        /// </summary>
        public uint SetDivLedMode(int iDivis, LMode_8295 mode, uint uColor, ushort wtb_0, int iWLightState = -1, bool bSetColor = false, bool bApplyNow = true)
        {
            uint ret = 0;

            if (lstSData == null || lstSData.Count < 1)
            {
                return ERROR_INVALID_OPERATION;
            }

            lock (lockObj)
            {
                DataFormat_8295 dfTemp = lstSData[iDivis];
                byte bMode;
                if (mode == LMode_8295.DFlash)
                {
                    bMode = (byte)LMode_8295.Flash;
                }
                else
                {
                    bMode = (byte)mode;
                }

                dfTemp.Mode_Sel = bMode;
                if (bSetColor)
                {
                    switch (iWLightState)
                    {
                        case 0: //Turn off
                            dfTemp.dwColor = 0;
                            uColor &= 0x00FFFFFF;
                            dfTemp.dwColor |= uColor;
                            break;
                        case 1: //Turn on
                            dfTemp.dwColor = 0xFF000000;
                            uColor &= 0x00FFFFFF;
                            dfTemp.dwColor |= uColor;
                            break;
                        default:    //normal
                            dfTemp.dwColor &= 0xFF000000;
                            uColor &= 0x00FFFFFF;
                            dfTemp.dwColor |= uColor;
                            break;
                    }
                }

                switch (mode)
                {
                    case LMode_8295.Pulse:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.PluseTiming[speed, 0];
                        dfTemp.wTime_base1 = (ushort)LEDTiming.PluseTiming[speed, 1];
                        dfTemp.MaxBrightness = 90;
                        break;
                    case LMode_8295.Cycle:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.CycleTiming[speed];
                        dfTemp.CtrlVal0 = 0x7;  // time takens for each piece of fixed color
                        dfTemp.CtrlVal1 = 0x00;
                        break;
                    case LMode_8295.Flash:
                    case LMode_8295.DFlash:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.FlashTiming[speed, 0];
                        dfTemp.wTime_base1 = (ushort)LEDTiming.FlashTiming[speed, 1];
                        dfTemp.wTime_base2 = (ushort)LEDTiming.FlashTiming[speed, 2];
                        if (bright_level < 10)
                        {
                            dfTemp.MaxBrightness = MCU_8295.LedBrightness[bright_level];
                        }
                        else
                        {
                            dfTemp.MaxBrightness = MCU_8295.LedBrightness[9];
                        }

                        if (mode == LMode_8295.Flash)
                        {
                            dfTemp.CtrlVal0 = 0x01;
                        }
                        else
                        {
                            dfTemp.CtrlVal0 = 0x02;
                        }
                        break;
                    case LMode_8295.Transition:
                        // wtb_0 counts seconds: 5 gives 5000 in wTime_base0. The product wraps in
                        // the ushort cast above 65, so 66 gives 464.
                        dfTemp.wTime_base0 = (ushort)(wtb_0 * 1000);
                        if (bright_level < 10)
                        {
                            dfTemp.MaxBrightness = MCU_8295.LedBrightness[bright_level];
                        }
                        else
                        {
                            dfTemp.MaxBrightness = MCU_8295.LedBrightness[9];
                        }
                        break;
                    case LMode_8295.Wave:
                        // Only three board identifiers get per-division wave handling; on any
                        // other board the record stays in Wave with its old timing. On the first
                        // identifier checked, function types 4..7 give the wave timing to
                        // divisions 7 and 8 and leave the other divisions as set above.
                        RgbCommon.MBIdentify mbType = this.MbId;
                        if (mbType == RgbCommon.MBIdentify.TRX40_DESIGNARE)
                        {
                            if (mLedFuncType > 0x3 && mLedFuncType < 0x8 && (iDivis == 7 || iDivis == 8))     //Control1, Control2
                            {
                                dfTemp.wTime_base0 = (ushort)LEDTiming.WaveTiming[9];
                                dfTemp.CtrlVal0 = 0;
                            }
                            break;
                        }
                        if (mbType != RgbCommon.MBIdentify.X370_GAMING_6 && mbType != RgbCommon.MBIdentify.TRX40_CYSARIA)
                        {
                            break;
                        }
                        // On the other two identifiers, the non-control divisions turn to mode
                        // 0x04 with RGB cleared, so only the control divisions show the wave.
                        // Other function types leave the record in Wave with its old timing.
                        if (mLedFuncType == 0x1 || mLedFuncType == 0x2 || mLedFuncType == 0x4)  //IC chip number 0x1 --> A or AT/E, 0x2 --> B1 or BT/E, 0x4 --> EX
                        {
                            if (iDivis == 7)    //Control1
                            {
                                dfTemp.wTime_base0 = (ushort)LEDTiming.WaveTiming[9];
                                dfTemp.CtrlVal0 = 0;
                            }
                            else
                            {
                                dfTemp.Mode_Sel = 0x04;
                                dfTemp.dwColor &= 0xFF000000;
                            }
                        }
                        else if (mLedFuncType == 0x3 || mLedFuncType == 0x5)  //IC chip number 0x1 --> B2 or BT/C, 0x3 --> AT/C
                        {
                            if (iDivis == 6 || iDivis == 7)     //Control1, Control2
                            {
                                dfTemp.wTime_base0 = (ushort)LEDTiming.WaveTiming[9];
                                dfTemp.CtrlVal0 = 0;
                            }
                            else
                            {
                                dfTemp.Mode_Sel = 0x04;
                                dfTemp.dwColor &= 0xFF000000;
                            }
                        }
                        break;
                    case LMode_8295.StarSlide:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.StarSlideTiming[7];
                        break;
                    case LMode_8295.Meteor:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.MeteorTiming[7, 0];
                        dfTemp.CtrlVal0 = (byte)LEDTiming.MeteorTiming[7, 1];
                        break;
                    case LMode_8295.Shaking:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.ShakingTiming[7];
                        break;
                    case LMode_8295.Explode:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.ExplodeTiming[5];
                        break;
                    case LMode_8295.Music:
                        break;
                    case LMode_8295.Static:
                        break;
                    case LMode_8295.Random:
                        break;
                    case LMode_8295.Intelligent:
                        break;
                    case LMode_8295.Demo:
                        break;
                }

                lstSData[iDivis] = dfTemp;
                // The ApplySetting result is dropped, and the method returns 0 whenever lstSData
                // exists.
                if (bApplyNow)
                {
                    ApplySetting(iDivis);
                }

            }
            return ret;
        }

        /// <summary>
        /// Loads one scene step into one division and always applies it, latching only that
        /// division. The scene type is mapped through Rtn8295LMode, and the scene color replaces
        /// the RGB while the top byte is kept. Its brightness level and speed index the tables
        /// without a range check. ScenesTask calls this for each scene change.
        /// </summary>
        public uint SetDivLedMode(int iDivis, ScenesData _sd)
        {
            uint ret = 0;

            if (lstSData == null || lstSData.Count < 1)
            {
                return ERROR_INVALID_OPERATION;
            }

            lock (lockObj)
            {
                DataFormat_8295 dfTemp = lstSData[iDivis];
                // An unknown scene type maps to LMode_8295.Null, which is stored as the mode byte
                // with no timing set.
                LMode_8295 mode = this.Rtn8295LMode((int)_sd.sType);

                byte bMode;
                if (mode == LMode_8295.DFlash)
                {
                    bMode = (byte)LMode_8295.Flash;
                }
                else
                {
                    bMode = (byte)mode;
                }

                dfTemp.Mode_Sel = bMode;

                dfTemp.dwColor &= 0xFF000000;
                uint color = (uint)(_sd.sColor.ToArgb() & 0x00FFFFFF);
                dfTemp.dwColor |= color;
                // Brightness comes from the scene, but Pulse then fixes it at 90 and Flash or
                // DFlash replace it with the bright_level entry.
                dfTemp.MaxBrightness = LedBrightness[_sd.iBrightenss];

                switch (mode)
                {
                    case LMode_8295.Pulse:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.PluseTiming[_sd.iSpeed, 0];
                        dfTemp.wTime_base1 = (ushort)LEDTiming.PluseTiming[_sd.iSpeed, 1];
                        dfTemp.MaxBrightness = 90;
                        break;
                    case LMode_8295.Cycle:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.CycleTiming[_sd.iSpeed];
                        dfTemp.CtrlVal0 = 0x7;  // time takens for each piece of fixed color
                        dfTemp.CtrlVal1 = 0x00;
                        break;
                    case LMode_8295.Flash:
                    case LMode_8295.DFlash:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.FlashTiming[_sd.iSpeed, 0];
                        dfTemp.wTime_base1 = (ushort)LEDTiming.FlashTiming[_sd.iSpeed, 1];
                        dfTemp.wTime_base2 = (ushort)LEDTiming.FlashTiming[_sd.iSpeed, 2];
                        if (bright_level < 10)
                        {
                            dfTemp.MaxBrightness = MCU_8295.LedBrightness[bright_level];
                        }
                        else
                        {
                            dfTemp.MaxBrightness = MCU_8295.LedBrightness[9];
                        }

                        if (mode == LMode_8295.Flash)
                        {
                            dfTemp.CtrlVal0 = 0x01;
                        }
                        else
                        {
                            dfTemp.CtrlVal0 = 0x02;
                        }
                        break;
                    // Same board and division rules as in the other overload, except that the wave
                    // timing follows the scene's speed index.
                    case LMode_8295.Wave:
                        RgbCommon.MBIdentify mbType = this.MbId;
                        if (mbType == RgbCommon.MBIdentify.TRX40_DESIGNARE)
                        {
                            if (mLedFuncType > 0x3 && mLedFuncType < 0x8 && (iDivis == 7 || iDivis == 8))     //Control1, Control2
                            {
                                dfTemp.wTime_base0 = (ushort)LEDTiming.WaveTiming[_sd.iSpeed];
                                dfTemp.CtrlVal0 = 0;
                            }
                            break;
                        }
                        if (mbType != RgbCommon.MBIdentify.X370_GAMING_6 && mbType != RgbCommon.MBIdentify.TRX40_CYSARIA)
                        {
                            break;
                        }

                        if (mLedFuncType == 0x1 || mLedFuncType == 0x2 || mLedFuncType == 0x4)  //IC chip number 0x1 --> A or AT/E, 0x2 --> B1 or BT/E, 0x4 --> EX
                        {
                            if (iDivis == 7)    //Control1
                            {
                                dfTemp.wTime_base0 = (ushort)LEDTiming.WaveTiming[_sd.iSpeed];
                                dfTemp.CtrlVal0 = 0;
                            }
                            else
                            {
                                dfTemp.Mode_Sel = 0x04;
                                dfTemp.dwColor &= 0xFF000000;
                            }
                        }
                        else if (mLedFuncType == 0x3 || mLedFuncType == 0x5)  //IC chip number 0x1 --> B2 or BT/C, 0x3 --> AT/C
                        {
                            if (iDivis == 6 || iDivis == 7)     //Control1, Control2
                            {
                                dfTemp.wTime_base0 = (ushort)LEDTiming.WaveTiming[_sd.iSpeed];
                                dfTemp.CtrlVal0 = 0;
                            }
                            else
                            {
                                dfTemp.Mode_Sel = 0x04;
                                dfTemp.dwColor &= 0xFF000000;
                            }
                        }
                        break;
                    case LMode_8295.Music:
                        break;
                    case LMode_8295.Static:
                        break;
                    case LMode_8295.Random:
                        break;
                    case LMode_8295.Intelligent:
                        break;
                    case LMode_8295.StarSlide:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.StarSlideTiming[_sd.iSpeed];
                        break;
                    case LMode_8295.Meteor:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.MeteorTiming[_sd.iSpeed, 0];
                        dfTemp.CtrlVal0 = (byte)LEDTiming.MeteorTiming[_sd.iSpeed, 1];
                        break;
                    case LMode_8295.Shaking:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.ShakingTiming[_sd.iSpeed];
                        break;
                    case LMode_8295.Explode:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.ExplodeTiming[_sd.iSpeed];
                        break;
                    case LMode_8295.Recover:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.RecoverTiming[_sd.iSpeed];
                        break;
                    case LMode_8295.DoubleMeteor:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.DoubleMeteorTiming[_sd.iSpeed, 0];
                        dfTemp.CtrlVal0 = (byte)LEDTiming.DoubleMeteorTiming[_sd.iSpeed, 1];
                        break;
                    case LMode_8295.ColorStack:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.ColorStackTiming[_sd.iSpeed];
                        break;
                    case LMode_8295.ColorRain:
                        dfTemp.wTime_base0 = (ushort)LEDTiming.ColorRainTiming[_sd.iSpeed];
                        break;
                    default:
                        break;
                }

                lstSData[iDivis] = dfTemp;
                ApplySetting(iDivis);
            }
            return ret;
        }

        /// <summary>
        /// Maps a SceneType value, passed as an int, to the chip mode. Values without a case return
        /// LMode_8295.Null.
        /// </summary>
        private LMode_8295 Rtn8295LMode(int iScenType)
        {
            LMode_8295 ret = LMode_8295.Null;
            switch ((SceneType)iScenType)
            {
                case SceneType.Still:
                    ret = LMode_8295.Static;
                    break;
                case SceneType.Breath:
                    ret = LMode_8295.Pulse;
                    break;
                case SceneType.Flash:
                    ret = LMode_8295.Flash;
                    break;
                case SceneType.Off:
                    ret = LMode_8295.Off;
                    break;
                case SceneType.DFlash:
                    ret = LMode_8295.DFlash;
                    break;
                case SceneType.Wave:
                    ret = LMode_8295.Wave;
                    break;
                case SceneType.StarSlide:
                    ret = LMode_8295.StarSlide;
                    break;
                case SceneType.Meteor:
                    ret = LMode_8295.Meteor;
                    break;
                case SceneType.Shaking:
                    ret = LMode_8295.Shaking;
                    break;
                case SceneType.Explode:
                    ret = LMode_8295.Explode;
                    break;
                case SceneType.Recover:
                    ret = LMode_8295.Recover;
                    break;
                case SceneType.DoubleMeteor:
                    ret = LMode_8295.DoubleMeteor;
                    break;
                case SceneType.ColorStack:
                    ret = LMode_8295.ColorStack;
                    break;
                case SceneType.ColorRain:
                    ret = LMode_8295.ColorRain;
                    break;
            }
            return ret;
        }


        /// <summary>
        /// Note: Unused
        /// </summary>
        /// <param name="ValName"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private uint GetRegVal(string ValName, ref object obj)
        {
            // Reads a named value from a subkey of HKEY_LOCAL_MACHINE opened for writing; a
            // missing value yields the default 0. IsFirstRun is one-shot: a stored 1 is returned
            // and the stored value is reset to 0. A missing subkey, or any exception such as a
            // non-int IsFirstRun failing the cast, sets obj to 0 and returns
            // ERROR_INVALID_OPERATION.
            uint ret = 0;
            RegistryKey regRgb = Registry.LocalMachine;
            string subkey = @"SOFTWARE\NORRANO\AppCenter\ApInfo\RGBFusion";

            try
            {
                regRgb = regRgb.OpenSubKey(subkey, true);
                if (regRgb != null)
                {
                    obj = regRgb.GetValue(ValName, 0);
                    if ((ValName == "IsFirstRun") && ((int)obj == 1))
                    {
                        regRgb.SetValue(ValName, 0);
                    }
                }
                else
                {
                    obj = 0;
                    ret = ERROR_INVALID_OPERATION;
                }
            }
            catch (Exception exptn)
            {
                obj = 0;
                ret = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex338]: GetRegVal(), " + exptn.Message, false);
            }
            finally
            {
                // regRgb holds the opened subkey here, or still the base key if OpenSubKey threw,
                // and is closed either way.
                if (regRgb != null)
                {
                    regRgb.Close();
                }
            }
            return ret;
        }


        /// <summary>
        /// Returns mapTo and mcu_idx of the first layout entry whose zIdx equals _divis. An empty
        /// map sets both to -1. A map without a match leaves the caller's values unchanged;
        /// AdvancedSetMode starts them at -1.
        /// </summary>
        private void GetDivisionMapping(int _divis, ref int real_divis, ref int mcu_idx)
        {
            if (lstMapp.Count == 0)
            {
                real_divis = -1;
                mcu_idx = -1;
                return;
            }
            foreach (var item in lstMapp)
            {
                if (item.zIdx == _divis)
                {
                    real_divis = item.mapTo;
                    mcu_idx = item.mcu_idx;
                    return;
                }
            }
        }


        /// <summary>
        /// Rewrites timing from the speed field for every record whose stored mode is Pulse, Flash,
        /// DFlash, Cycle or Wave, and logs only the first change. It applies all records only if at
        /// least one changed; records in other modes are stored back unchanged. Example: speed 3 on
        /// a Pulse record loads PluseTiming[3, 0] and [3, 1].
        /// </summary>
        private uint SetSpeed()
        {
            uint ret = 0;
            bool bSet = false;
            bool bPrint = false;

            if (lstSData == null || lstSData.Count < 1)
            {
                return ERROR_INVALID_OPERATION;
            }
            lock (lockObj)
            {
                for (int i = 0; i < lstSData.Count; i++)
                {
                    DataFormat_8295 dfTemp = lstSData[i];
                    switch ((LMode_8295)dfTemp.Mode_Sel)
                    {
                        case LMode_8295.Pulse:
                            dfTemp.wTime_base0 = (ushort)LEDTiming.PluseTiming[speed, 0];
                            dfTemp.wTime_base1 = (ushort)LEDTiming.PluseTiming[speed, 1];
                            bSet = true;
                            if (!bPrint)
                            {
                                LogFile.wrLog(string.Format("[msg_101]: MCU_8295.SetSpeed(), Set Pulse, wt0 = {0}, wt1 = {1}", dfTemp.wTime_base0, dfTemp.wTime_base1), false);
                                bPrint = true;
                            }
                            break;
                        case LMode_8295.Flash:
                        case LMode_8295.DFlash:
                            dfTemp.wTime_base0 = (ushort)LEDTiming.FlashTiming[speed, 0];
                            dfTemp.wTime_base1 = (ushort)LEDTiming.FlashTiming[speed, 1];
                            dfTemp.wTime_base2 = (ushort)LEDTiming.FlashTiming[speed, 2];
                            bSet = true;
                            if (!bPrint)
                            {
                                LogFile.wrLog(string.Format("[msg_102]: MCU_8295.SetSpeed(), Set Flash, wt0 = {0}, wt1 = {1}, wt2 = {2}", dfTemp.wTime_base0, dfTemp.wTime_base1, dfTemp.wTime_base2), false);
                                bPrint = true;
                            }
                            break;
                        case LMode_8295.Cycle:
                            dfTemp.wTime_base0 = (ushort)LEDTiming.CycleTiming[speed];
                            bSet = true;
                            if (!bPrint)
                            {
                                LogFile.wrLog(string.Format("[msg_103]: MCU_8295.SetSpeed(), Set ColorCycle = {0}", dfTemp.wTime_base0), false);
                                bPrint = true;
                            }
                            break;
                        case LMode_8295.Wave:
                            dfTemp.wTime_base0 = (ushort)LEDTiming.WaveTiming[speed];
                            bSet = true;
                            break;
                        case LMode_8295.Music:
                            break;
                        case LMode_8295.Static:
                            break;
                    }
                    lstSData[i] = dfTemp;
                }

                // When no record uses a timed mode, the chip is not touched and 0 is returned.
                if (bSet)
                {
                    LogFile.wrLog("[msg_428]: 8295 SetSpeed() - ApplySetting is called.", false);
                    ret = ApplySetting();
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds patchArr for PatchFlashTask. Every record must be in Flash mode, and each gives
        /// T1 = wTime_base1 * CtrlVal0 for the lit part and T2 = wTime_base2 - T1 for the dark
        /// rest. Example: base1 200, CtrlVal0 2 and base2 1000 give T1 400 and T2 600. A non-Flash
        /// record, or a T2 under 100, clears bPatchFlash and stops before patchArr is rebuilt.
        /// </summary>
        private void PrepareFlashPatch()
        {
            if (lstSData == null || lstSData.Count < 1)
            {
                return;
            }
            this.bPatchFlash = true;
            lstPatchFlashData = lstSData.ToList();
            for (int i = 0; i < lstPatchFlashData.Count; i++)
            {
                DataFormat_8295 df = lstPatchFlashData[i];
                if (df.Mode_Sel != (byte)LMode_8295.Flash)
                {
                    bPatchFlash = false;
                    return;
                }

                iPatchT1 = df.wTime_base1 * df.CtrlVal0;
                iPatchT2 = df.wTime_base2 - iPatchT1;
                if (iPatchT2 < 100)
                {
                    bPatchFlash = false;
                    return;
                }

                df.Mode_Sel = 0x04;
                df.dwColor &= 0xFF000000;
                lstPatchFlashData[i] = df;
            }

            DataFormat_8295[] tempFlash = lstPatchFlashData.ToArray();
            // Serialized the same way as arr, with record i at offset i * structSize.
            byte patch_ary_size = (byte)(tempFlash.Length * structSize);

            this.patchArr = new byte[patch_ary_size];
            IntPtr ip = Marshal.AllocHGlobal(patch_ary_size);
            for (int i = 0; i < tempFlash.Length; i++)
            {
                Marshal.StructureToPtr(tempFlash[i], ip + i * structSize, true);
            }
            Marshal.Copy(ip, patchArr, 0, patch_ary_size);
            Marshal.FreeHGlobal(ip);
        }

        // for timer-based flash
        private void PrepareFlashPatch2()
        {
            // Takes every software-flash timing from record 0, so all divisions flash with its
            // timing. Example: base0 100, base1 300, base2 1500 and CtrlVal0 2 give 100 ms on, 200
            // ms off, a rest of 1500 - 600 = 900 ms, two bursts and a 1500 ms timer interval.
            if (lstSData == null || lstSData.Count < 1)
            {
                return;
            }

            DataFormat_8295 df = lstSData[0];
            iFlashOnTime = df.wTime_base0;
            iFlashOffTime = df.wTime_base1 - df.wTime_base0;
            iFlashCycleTime = df.wTime_base2 - (df.wTime_base1 * df.CtrlVal0);
            iFlashCount = df.CtrlVal0;
            iFlashCycle = df.wTime_base2;
            LogFile.wrLog(string.Format("[msg_458]: iFlashOnTime= {0}, iOffTime = {1}, iFlashCycleTime = {2}",
                iFlashOnTime, iFlashOffTime, iFlashCycleTime), false);

        }
        #endregion

        #region public members for arrange order
        /// <summary>
        /// Stores level for later Flash and Transition setups, puts its table value into every
        /// record and applies all of them at once. Levels outside 0..9 are rejected, not clamped.
        /// Example: level 4 sets MaxBrightness 50. Pulse and Cycle records also take the new value
        /// in place of their fixed 90 or 100.
        /// </summary>
        public uint SetBrightness(int level)
        {
            uint ret = 0;
            if (level < 0 || level > 9 || this.lstSData == null)
            {
                return ERROR_INVALID_OPERATION;
            }

            this.bright_level = (byte)level;

            lock (lockObj)
            {
                for (int index = 0; index < this.lstSData.Count; index++)
                {
                    DataFormat_8295 dfTemp = lstSData[index];
                    if (bright_level < 10)
                    {
                        dfTemp.MaxBrightness = MCU_8295.LedBrightness[bright_level];
                    }
                    else
                    {
                        dfTemp.MaxBrightness = MCU_8295.LedBrightness[9];
                    }

                    lstSData[index] = dfTemp;
                }
                ret = ApplySetting();
            }
            return ret;
        }

        /// <summary>
        /// Lights one division only. Every record first loses its RGB (its top byte is kept), then
        /// record iDivs gets the color at MaxBrightness 100, and all records are applied. An iDivs
        /// outside the list clears the RGB of every division.
        /// </summary>
        public uint Run_Random(int iDivs, Color _c)
        {
            uint ret = 0;
            if (this.lstSData == null)
            {
                return ERROR_INVALID_OPERATION;
            }

            lock (lockObj)
            {
                for (int index = 0; index < this.lstSData.Count; index++)
                {
                    DataFormat_8295 dfTemp = lstSData[index];
                    dfTemp.dwColor &= 0xFF000000;
                    if (index == iDivs)
                    {
                        uint color = (uint)_c.ToArgb();
                        color &= 0x00FFFFFF;
                        dfTemp.dwColor |= color;
                        dfTemp.MaxBrightness = 100;
                    }

                    lstSData[index] = dfTemp;
                }
                ret = ApplySetting();
            }
            return ret;
        }

        /// <summary>
        /// Stages one layout position into its mapped record without taking lockObj and without
        /// writing to the chip; a later ApplySetting sends it. The color replaces the RGB and keeps
        /// the top byte, and briLv1 and spLv1 index the tables unchecked. If lstMapp is empty,
        /// real_divis stays -1 and the list indexer throws, which jsAdvancedSetMode catches.
        /// </summary>
        public uint AdvancedSetMode(int iDivision, LMode_8295 mode, uint uColor, int spLv1, int briLv1)
        {
            uint ret = 0;
            int mcu_divis = -1;
            int real_divis = -1;
            GetDivisionMapping(iDivision, ref real_divis, ref mcu_divis);

            DataFormat_8295 df = this.lstSData[real_divis];

            byte bMode;
            if (mode == LMode_8295.DFlash)
            {
                bMode = (byte)LMode_8295.Flash;
            }
            else
            {
                bMode = (byte)mode;
            }
            df.Mode_Sel = bMode;

            df.dwColor &= 0xFF000000;
            uColor &= 0x00FFFFFF;
            df.dwColor |= uColor;
            df.MaxBrightness = LedBrightness[briLv1];

            switch (mode)
            {
                case LMode_8295.Pulse:
                    df.wTime_base0 = (ushort)LEDTiming.PluseTiming[spLv1, 0];
                    df.wTime_base1 = (ushort)LEDTiming.PluseTiming[spLv1, 1];
                    df.MaxBrightness = 90;
                    break;
                case LMode_8295.Cycle:
                    df.wTime_base0 = (ushort)LEDTiming.CycleTiming[spLv1];
                    df.CtrlVal0 = 0x7;  // time takens for each piece of fixed color
                    df.CtrlVal1 = 0x00;
                    break;
                case LMode_8295.Flash:
                case LMode_8295.DFlash:
                    df.wTime_base0 = (ushort)LEDTiming.FlashTiming[spLv1, 0];
                    df.wTime_base1 = (ushort)LEDTiming.FlashTiming[spLv1, 1];
                    df.wTime_base2 = (ushort)LEDTiming.FlashTiming[spLv1, 2];
                    if (mode == LMode_8295.Flash)
                    {
                        df.CtrlVal0 = 0x01;
                    }
                    else
                    {
                        df.CtrlVal0 = 0x02;
                    }
                    break;
                // Wave handling depends on the board identifier. On the first two identifiers the
                // non-control divisions turn to mode 0x04 with RGB cleared. On the identifiers in
                // the following cases, only the listed function types give wave timing to records
                // 7 and 8, and other records stay in Wave with their old timing. Any identifier
                // without its own case gives every record the wave timing.
                case LMode_8295.Wave:
                    RgbCommon.MBIdentify mbType = this.MbId;
                    switch (mbType)
                    {
                        case RgbCommon.MBIdentify.X370_GAMING_6:
                        case RgbCommon.MBIdentify.TRX40_CYSARIA:
                            //Control 1, 2
                            if (mLedFuncType == 0x1 || mLedFuncType == 0x2 || mLedFuncType == 0x4)  //IC chip number 0x1 --> A or AT/E, 0x2 --> B1 or BT/E, 0x4 --> EX
                            {
                                if (real_divis == 7)    //Control1
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.WaveTiming[spLv1];
                                    df.CtrlVal0 = 0;
                                }
                                else
                                {
                                    df.Mode_Sel = 0x04;
                                    df.dwColor &= 0xFF000000;
                                }
                            }
                            else if (mLedFuncType == 0x3 || mLedFuncType == 0x5)  //IC chip number 0x1 --> B2 or BT/C, 0x3 --> AT/C
                            {
                                //Control 1, 2, 3
                                if (real_divis >= 6 && real_divis <= 8)     //Control1, Control2, Control3
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.WaveTiming[spLv1];
                                    df.CtrlVal0 = 0;
                                }
                                else
                                {
                                    df.Mode_Sel = 0x04;
                                    df.dwColor &= 0xFF000000;
                                }
                            }
                            break;
                        case RgbCommon.MBIdentify.TRX40_DESIGNARE:
                        case RgbCommon.MBIdentify.TRX40_8295_LITE:
                            if ((mLedFuncType >= 0x4 && mLedFuncType <= 0x8) || mLedFuncType == 0xA || mLedFuncType == 0xB)
                            {
                                if (real_divis == 7 || real_divis == 8)     //Control1, Control2
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.WaveTiming[spLv1];
                                    df.CtrlVal0 = 0;
                                }
                            }
                            break;
                        case RgbCommon.MBIdentify.TRX40_XTREME:
                            if (mLedFuncType >= 0x4 && mLedFuncType <= 0x6)
                            {
                                if (real_divis == 7 || real_divis == 8)     //Control1, Control2
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.WaveTiming[spLv1];
                                    df.CtrlVal0 = 0;
                                }
                            }
                            break;
                        case RgbCommon.MBIdentify.TRX40_MASTER:
                            if (mLedFuncType == 0x5)
                            {
                                if (real_divis == 7 || real_divis == 8)     //Control1, Control2
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.WaveTiming[spLv1];
                                    df.CtrlVal0 = 0;
                                }
                            }
                            break;
                        case RgbCommon.MBIdentify.TRX40_AERO_D:
                            if (mLedFuncType == 0x4)
                            {
                                if (real_divis == 7 || real_divis == 8)     //Control1, Control2
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.WaveTiming[spLv1];
                                    df.CtrlVal0 = 0;
                                }
                            }
                            break;
                        case RgbCommon.MBIdentify.AX470:
                            if (mLedFuncType >= 0x7 && mLedFuncType <= 0x9)
                            {
                                if (real_divis == 7 || real_divis == 8)     //Control1, Control2
                                {
                                    df.wTime_base0 = (ushort)LEDTiming.WaveTiming[spLv1];
                                    df.CtrlVal0 = 0;
                                }
                            }
                            break;
                        default:
                            df.wTime_base0 = (ushort)LEDTiming.WaveTiming[spLv1];
                            df.CtrlVal0 = 0;
                            break;
                    }
                    break;
                case LMode_8295.StarSlide:
                    df.wTime_base0 = (ushort)LEDTiming.StarSlideTiming[spLv1];
                    break;
                case LMode_8295.Meteor:
                    df.wTime_base0 = (ushort)LEDTiming.MeteorTiming[spLv1, 0];
                    df.CtrlVal0 = (byte)LEDTiming.MeteorTiming[spLv1, 1];
                    break;
                case LMode_8295.Shaking:
                    df.wTime_base0 = (ushort)LEDTiming.ShakingTiming[spLv1];
                    break;
                case LMode_8295.Explode:
                    df.wTime_base0 = (ushort)LEDTiming.ExplodeTiming[spLv1];
                    break;
                case LMode_8295.Recover:
                    df.wTime_base0 = (ushort)LEDTiming.RecoverTiming[spLv1];
                    break;
                case LMode_8295.DoubleMeteor:
                    df.wTime_base0 = (ushort)LEDTiming.DoubleMeteorTiming[spLv1, 0];
                    df.CtrlVal0 = (byte)LEDTiming.DoubleMeteorTiming[spLv1, 1];
                    break;
                case LMode_8295.ColorStack:
                    df.wTime_base0 = (ushort)LEDTiming.ColorStackTiming[spLv1];
                    break;
                case LMode_8295.ColorRain:
                    df.wTime_base0 = (ushort)LEDTiming.ColorRainTiming[spLv1];
                    break;
            }
            this.lstSData[real_divis] = df;

            return ret;
        }
        /// <summary>
        /// Replaces the advanced settings with the parsed JSON list and stages each entry by its
        /// list position. An unknown pattern returns at once and leaves the earlier entries staged.
        /// A parse failure is logged, leaves the list empty, and the method then returns
        /// ERROR_INVALID_OPERATION.
        /// </summary>
        public uint jsAdvancedSetMode(string jsStr)
        {
            uint ret = 0;
            try
            {
                this.m_lstAdvSetting95.Clear();
                // The parsed list replaces the old one. Whether the parser throws or returns null
                // (which makes Count throw), the catch leaves an empty list in place.
                this.m_lstAdvSetting95 = (List<RgbCommon.LEDParam>)Json_Fun.From_Json_String(jsStr, (typeof(List<LEDParam>)));
                for (int i = 0; i < m_lstAdvSetting95.Count; i++)
                {
                    uint uLedColor0 = (uint)m_lstAdvSetting95[i].ledColor0;
                    int spLv1 = m_lstAdvSetting95[i].spLv;
                    int briLv1 = m_lstAdvSetting95[i].briLv;
                    switch ((RgbCommon.PatternType)m_lstAdvSetting95[i].ledMode)
                    {
                        // Off is staged as Static black, with speed 0 and brightness level 9.
                        case PatternType.Off:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.Static, 0x00000000, 0, 9);
                            }
                            break;
                        case PatternType.Static:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.Static, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.Pulse:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.Pulse, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.Flash:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.Flash, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.DFlash:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.DFlash, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.ColorCycle:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.Cycle, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.Wave:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.Wave, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.StarSlide:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.StarSlide, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.Meteor:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.Meteor, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.Shaking:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.Shaking, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.Explode:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.Explode, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        // Recoil maps to the chip's Recover mode.
                        case PatternType.Recoil:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.Recover, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.DoubleMeteor:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.DoubleMeteor, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.ColorStack:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.ColorStack, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        case PatternType.ColorRain:
                            {
                                ret = this.AdvancedSetMode(i, LMode_8295.ColorRain, uLedColor0, spLv1, briLv1);
                            }
                            break;
                        default:
                            return ERROR_INVALID_OPERATION;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex788]: Apply(3), " + ex.Message, false);
                ret = ERROR_INVALID_OPERATION;
                if (this.m_lstAdvSetting95 == null)
                {
                    this.m_lstAdvSetting95 = new List<RgbCommon.LEDParam>();
                }
            }
            // ret holds the result of the last staged position, which is 0 from AdvancedSetMode,
            // or the error set in the catch.
            return ret;
        }

        /// <summary>
        /// Disabling turns records 7 and 8 into mode 0x04 with RGB cleared, writes and latches all
        /// records, waits, then writes 0 to register 0x36 (LEDEff_PWM_Ctrl). Enabling writes only 1
        /// to that register and does not restore the records. The lock is not taken, at least nine
        /// records must exist, and the result is that of the last call.
        /// </summary>
        public uint disable_digital_strip(bool bDisable)
        {
            uint ret = 0;
            if (bDisable == true)
            {
                for (int i = 7; i < 9; i++)
                {
                    DataFormat_8295 df = lstSData[i];
                    df.Mode_Sel = 0x04;
                    df.dwColor &= 0xFF000000;
                    lstSData[i] = df;
                }

                // The dark records are sent and latched before the 0x36 write. Apply here also
                // restarts the software flash if bPatchFlash is still set.
                ret = write_to_mcu();
                ret = Apply();
                InvkSMBCtrl.DelayMicroSeconds(30000);
                ret = InvkSMBCtrl.MCU_Rw(IT2958_slvAddr, 0x36, 0, ref pNull, 0, 0); //LEDEff_PWM_Ctrl
            }
            else
            {
                ret = InvkSMBCtrl.MCU_Rw(IT2958_slvAddr, 0x36, 0x1, ref pNull, 0, 0); //LEDEff_PWM_Ctrl
            }
            return ret;
        }
        /// <summary>
        /// Selects the division used by CalibrateShowColor, GetCalibrationValue,
        /// Set_RGBStripLight_PinDefine and Show_WLight. The pin-table code needs a value of at
        /// least 4.
        /// </summary>
        public void SetCalibrationDivis(int _divis)
        {
            calibr_divis = _divis;
        }

        /// <summary>
        /// Shows the test color statically on the calibration division with white-light state 0, so
        /// the top byte is cleared, and applies it at once. Returns 0.
        /// </summary>
        public uint CalibrateShowColor(Color _c)
        {
            uint ret = 0;
            ret = this.SetDivLedMode(calibr_divis, LMode_8295.Static, (uint)_c.ToArgb(), 0, 0, true, true);
            return ret;
        }

        /// <summary>
        /// Records one calibration answer in LedStripSetting. Step 1 copies the red default, step 2
        /// the green and step 3 the blue into the slot of the channel named by color_see. Example:
        /// calibr_divis 5 gives start index 4, so blue, green and red are slots 4, 5 and 6; step 1
        /// with answer 2 copies defValueArry[6] into LedStripSetting[5].
        /// </summary>
        public uint GetCalibrationValue(int iStep, int color_see)
        {
            uint ret = 0;
            int iRIndex = 0, iGIndex = 0, iBIndex = 0;

            if (calibr_divis == -1)
            {
                return ERROR_INVALID_OPERATION;
            }

            // A calibr_divis below 4 gives a negative start index, and the array access throws.
            int startIndex = (calibr_divis - 0x04) * 0x04;
            iBIndex = startIndex;
            iGIndex = startIndex + 0x01;
            iRIndex = startIndex + 0x02;

            switch (iStep)
            {
                case 1:    //see red and blue
                    switch (color_see)
                    {
                        case 2: //green
                            LedStripSetting[iGIndex] = defValueArry[iRIndex];
                            break;
                        case 3: //blue
                            LedStripSetting[iBIndex] = defValueArry[iRIndex];
                            break;
                    }
                    break;
                case 2:    //see green and red
                    switch (color_see)
                    {
                        case 1: //red
                            LedStripSetting[iRIndex] = defValueArry[iGIndex];
                            break;
                        case 3: //blue
                            LedStripSetting[iBIndex] = defValueArry[iGIndex];
                            break;
                    }
                    break;
                case 3:    //see blue and green
                    switch (color_see)
                    {
                        case 1: //red
                            LedStripSetting[iRIndex] = defValueArry[iBIndex];
                            break;
                        case 2: //green
                            LedStripSetting[iGIndex] = defValueArry[iBIndex];
                            break;
                    }
                    break;
                // Steps other than 1..3 return ERROR_INVALID_OPERATION. A color_see with no case
                // in the chosen step returns 0 and changes nothing.
                default:
                    return ERROR_INVALID_OPERATION;
            }
            return ret;
        }

        /// <summary>
        /// Sends a pin table to register 0x19. iFunc 0 sends the defaults. iFunc 1 sends the
        /// calibrated LedStripSetting and then the command on register 0x1E that SaveCurrentSetting
        /// also sends. Firmware from 0x00020001 up to below 0x00040000 takes 20 bytes; any other
        /// version, including 0 before a successful GetFWVersion, takes 16. Exceptions are logged
        /// and reported as ERROR_INVALID_OPERATION.
        /// </summary>
        public uint Set_RGBStripLight_PinDefine(int iFunc)
        {
            uint ret = ERROR_SUCCESS;
            byte bSize = 0;

            if (uFWVer >= 0x00020001 && uFWVer < 0x00040000)
            {
                bSize = 20;
            }
            else
            {
                bSize = 16;
            }

            try
            {
                switch (iFunc)
                {
                    // iFunc 0 first copies the current division's defaults back into the working
                    // table, so a later iFunc 1 starts from them. With calibr_divis below 4, the
                    // negative index makes Array.Copy throw into the catch.
                    case 0: //default
                        int start_idx = (calibr_divis - 0x04) * 0x04;
                        Array.Copy(defValueArry, start_idx, LedStripSetting, start_idx, 0x04);
                        ret = InvkSMBCtrl.IT8295_Block_RW(IT2958_slvAddr, 0x19, ref bSize, defValueArry, 0, 0);
                        break;
                    case 1: //calibrated value
                        ret = InvkSMBCtrl.IT8295_Block_RW(IT2958_slvAddr, 0x19, ref bSize, LedStripSetting, 0, 0);
                        // The table write's result is overwritten; only the 0x1E result is
                        // returned.
                        ret = InvkSMBCtrl.MCU_Rw(IT2958_slvAddr, 0x1E, 0, ref pNull, 0, 0);
                        break;
                    default:
                        ret = ERROR_INVALID_OPERATION;
                        break;
                }
            }
            catch (Exception mkdex2)
            {
                LogFile.wrLog("[ex8741]: " + mkdex2.Message, false);
                ret = ERROR_INVALID_OPERATION;
            }
            return ret;
        }
        #endregion
        /// <summary>
        /// Starts SceneTasks on the thread pool and returns at once; nothing happens unless
        /// bStartScenes is set. Errors inside the run are logged by SceneTasks, not reported here.
        /// </summary>
        public void StartSceneTasks()
        {
            if (!bStartScenes)
            {
                return;
            }

            Task.Factory.StartNew(() => SceneTasks());
        }


        /// <summary>
        /// Set by PatchFlashTask and PatchFlashTask2 while they loop. ApplySetting waits for it to
        /// drop, and Apply does not start a flash while it is set.
        /// </summary>
        bool bFlashPatchTaskRunning;

        ///Explain: Apply current sting to MCU
        ///Input: -1, bit0 ~ bit8
        public uint ApplySetting(int iApplyBit = -1)
        {
            // Writes every record to the chip and latches either all divisions (-1) or one bit. It
            // first stops the flash timer. If a patch task is running, it clears bPatchFlash and
            // polls once a second until the task ends, so that task cannot overwrite the new
            // frame. It then serializes lstSData into arr, sends NumOfDivs / 2 blocks of 32 bytes
            // to RegIndex and returns the latch result; block failures are only logged.
            int i;
            uint ret = 0;

            if (lstSData == null || lstSData.Count < 1)
            {
                return ERROR_INVALID_OPERATION;
            }

            Disabled_Flash_Timer();
            if (bFlashPatchTaskRunning)
            {
                bPatchFlash = false;
                while (bFlashPatchTaskRunning)
                {
                    InvkSMBCtrl.DelayMicroSeconds(1000000);
                }
            }
            DataFormat_8295[] tempAry = lstSData.ToArray();
            // The serialized layout matches CopyToArray, with record i at offset i * structSize.
            byte setting_ary_size = (byte)(tempAry.Length * structSize);
            this.arr = new byte[setting_ary_size];
            IntPtr ip = Marshal.AllocHGlobal(setting_ary_size);
            for (i = 0; i < tempAry.Length; i++)
            {
                Marshal.StructureToPtr(tempAry[i], ip + i * structSize, true);
            }
            Marshal.Copy(ip, arr, 0, setting_ary_size);
            Marshal.FreeHGlobal(ip);

            //10divs --> (0x20 return 0xA0)(0x22 return 0xA2) (0x24 return 0xA4) (0x26 return 0xA6) (0x28 return 0xA8)
            //11divs --> 0x20 return 0xA0 ),(0x21 return 0xA1), then return 0xA2
            int loops = NumOfDivs / 2;
            byte cSize = 0;
            for (i = 0; i < loops; i++)
            {
                byte[] temp = new byte[32];
                cSize = 32;
                try
                {
                    Buffer.BlockCopy(arr, i * 32, temp, 0, 32);
                    ret = InvkSMBCtrl.IT8295_Block_RW(IT2958_slvAddr, RegIndex[i], ref cSize, temp, 0, 0);
                    if (ret != ERROR_SUCCESS)
                    {
                        LogFile.wrLog(@"[err_107]: IT8295_Block_RW() fail.", false);
                    }
                }
                catch (Exception mkdex)
                {
                    LogFile.wrLog("[ex740]: " + mkdex.Message, false);
                    ret = ERROR_INVALID_OPERATION;
                    // A failed block is skipped and the remaining blocks are still sent. ret from
                    // this loop is not returned.
                    continue;
                }
            }

            return LatchSettings(iApplyBit);
        }

        /// <summary>
        /// Stops further ticks. A tick already running keeps going until its burst ends, and a tick
        /// already queued returns at once, because FlasgTimer_Tick checks Enabled.
        /// </summary>
        public void Disabled_Flash_Timer()
        {
            FlashTimer.Enabled = false;
        }

        /// <summary>
        /// Latches what write_to_mcu or an earlier write left in the chip's registers. For a full
        /// latch with bPatchFlash set and no patch task running, it computes the flash timings and
        /// starts FlashTimer every iFlashCycle ms. It runs the first burst on the calling thread,
        /// which blocks for iFlashCount * (on + off) ms: 2 * (100 + 200) = 600 ms in the
        /// PrepareFlashPatch2 example. Returns the latch result.
        /// </summary>
        public uint Apply(int iApplyBit = -1)
        {
            Disabled_Flash_Timer();
            uint ret = LatchSettings(iApplyBit);
            if (iApplyBit == -1 && bPatchFlash && !bFlashPatchTaskRunning)
            {
                PrepareFlashPatch2();
                // System.Timers.Timer rejects an interval of 0 or less with an ArgumentException,
                // so record 0 needs a positive wTime_base2.
                FlashTimer.Interval = iFlashCycle;
                FlashTimer.Enabled = true;

                for (int i = 0; i < iFlashCount; i++)
                {
                    FlashAction(1);
                    Thread.Sleep(iFlashOnTime);
                    FlashAction(0);
                    Thread.Sleep(iFlashOffTime);
                }
            }
            return ret;
        }

        /// <summary>
        /// Latches the settings already written to the chip: all divisions for -1, else the one
        /// division. Boards with 9 divisions take a word mask covering bits 0..8, boards with 10
        /// take bits 0..9 (0x03FF), the others the byte 0xFF. On the byte path, divisions above 7
        /// overflow the byte mask.
        /// </summary>
        private uint LatchSettings(int iApplyBit)
        {
            uint ret = 0;
            ushort usAck = 0;
            if (iApplyBit == -1)
            {
                if (this.bNew1)
                {
                    ret = InvkSMBCtrl.SMB_Word_RW(IT2958_slvAddr, 0x17, 0x00, 0x01FF, ref usAck);
                }
                else if (this.bNew2)
                {
                    ret = InvkSMBCtrl.SMB_Word_RW(IT2958_slvAddr, 0x17, 0x00, 0x03FF, ref usAck);
                }
                else
                {
                    ret = InvkSMBCtrl.MCU_Rw(IT2958_slvAddr, 0x17, 0xFF, ref pNull, 0, 0);
                }
            }
            else
            {
                // Example: division 3 gives mask 8.
                int dwMask = (int)Math.Pow(2, iApplyBit);
                if (bNew1 || bNew2)
                {
                    ret = InvkSMBCtrl.SMB_Word_RW(IT2958_slvAddr, 0x17, 0x00, (ushort)dwMask, ref usAck);
                }
                else
                {
                    ret = InvkSMBCtrl.MCU_Rw(IT2958_slvAddr, 0x17, (byte)dwMask, ref pNull, 0, 0);
                }
            }
            return ret;
        }

        /// <summary>
        /// Requests cancellation, then blocks the caller, polling once a second, until SceneTasks
        /// reports that every scene task has ended. Scene tasks check the token between one-second
        /// sleeps, so the wait spans at least one poll. Nothing happens when bSceneRunning is
        /// false, including the moment before SceneTasks sets it after starting its tasks.
        /// </summary>
        public void StopSceneTask()
        {
            if (bSceneRunning)
            {
                this.cts.Cancel();
                LogFile.wrLog("%%%%%%% [msg_201]: cts.Cancel() is called %%%%%%%", false);
                this.bStartScenes = false;
                while (bSceneRunning)
                {
                    Thread.Sleep(1000);
                }
                LogFile.wrLog("[msg_251]: MCU_8295.StopsceneTask() is called, all SceneTask is stoped.", false);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="_iDivis">_iDivis start from 0</param>
        /// <param name="bTurnOn"></param>
        /// <returns></returns>
        public uint SwitchWhiteLight(int _iDivis, bool bTurnOn)
        {
            // Sets or clears the top byte of one record's color, leaving the RGB and mode as they
            // are. It then writes all records and latches only that division. lockObj is not
            // taken, and a negative index passes the check and makes the list indexer throw.
            // Returns 0 for any valid index.
            uint ret = 0;

            if (lstSData == null || _iDivis >= lstSData.Count)
            {
                return ERROR_INVALID_OPERATION;
            }

            DataFormat_8295 temp = lstSData[_iDivis];
            if (bTurnOn)
            {
                // Example: 0x00123456 becomes 0xFF123456, and turning off gives 0x00123456 again.
                temp.dwColor |= 0xFF000000;
            }
            else
            {
                temp.dwColor &= 0x00FFFFFF;
            }
            lstSData[_iDivis] = temp;
            LogFile.wrLog("[msg_427]: 8295 SwitchWhiteLight() - ApplySetting is called.", false);
            this.ApplySetting(_iDivis);
            return ret;
        }

        public uint Show_WLight()
        {
            uint ret = 0;

            // Requires SetCalibrationDivis to have chosen a division inside the list. It then
            // turns that division's white byte on and returns 0 regardless of the write result.
            if (calibr_divis == -1 || calibr_divis >= lstSData.Count)
            {
                return ERROR_INVALID_OPERATION;
            }

            SwitchWhiteLight(calibr_divis, true);

            return ret;
        }

        /// <summary>
        /// Save current setting to Flash memory for each divison.
        /// </summary>
        /// <returns></returns>
        public uint SaveCurrentSetting()
        {
            // Sends the single command on register 0x1E and returns the InvkSMBCtrl result as is.
            return InvkSMBCtrl.MCU_Rw(IT2958_slvAddr, 0x1E, 0, ref pNull, 0, 0);
        }

        /// <summary>
        /// Sends the single command on register 0x1D and returns its result. The records in
        /// lstSData are not changed.
        /// </summary>
        public uint IT8295_Reset()
        {
            return InvkSMBCtrl.MCU_Rw(IT2958_slvAddr, 0x1D, 0, ref pNull, 0, 0);
        }

        /// <summary>
        /// Works only after GetFWVersion has set LedArrayCtrl to Ver1. Any other state returns
        /// ERROR_INVALID_OPERATION without touching the chip.
        /// </summary>
        public uint SetLedArray(ArrayPattern lPattern, Color fgColor, Color bgColor)
        {
            uint ret = ERROR_SUCCESS;
            if (LedArrayCtrl == ArrayCtrl.None)
            {
                return ERROR_INVALID_OPERATION;
            }

            if (LedArrayCtrl == ArrayCtrl.Ver1)
            {
                ret = LED_Array_Ctrl_v1(lPattern, fgColor, bgColor);
            }
            else
            {
                ret = ERROR_INVALID_OPERATION;
            }

            return ret;
        }

        #region Function for RGBDLL only
        /// <summary>
        /// Returns a new list, so callers cannot add or remove entries in the stored settings.
        /// </summary>
        public List<RgbCommon.LEDParam> GetLedParamList()
        {
            return this.m_lstAdvSetting95.ToList();
        }
        #endregion

        /// <summary>
        /// Starts transition trIdx of program iTaskIdx on division iDivi. It switches the division
        /// to Transition mode with the transition's end color over uTrTime, which SetDivLedMode
        /// multiplies by 1000. It returns uTrTime, and ScenesTask waits that many one-second steps.
        /// The scene's brightness level is stored in bright_level and remains for later Flash and
        /// Transition setups on any division.
        /// </summary>
        private ushort StartTransition(int iTaskIdx, int iDivi, int trIdx)
        {
            SceneModeData_8295 scmd = lstSCMD[iTaskIdx];
            TransitionData_8295 trd = scmd.m_lstTRD[trIdx];
            int iEndColor = trd.cEnd.ToArgb();
            ushort uTrTime = scmd.m_lstTRD[trIdx].uTrTime;
            bright_level = (byte)scmd.m_lstSCD[trIdx].iBrightenss;
            SetDivLedMode(iDivi, LMode_8295.Transition, (uint)iEndColor, uTrTime, -1, true, true);
            return uTrTime;
        }

        /// <summary>
        /// Runs one ScenesTask per scene program and waits for all of them on this pool thread.
        /// bSceneRunning is true only during the wait. Afterwards the programs are cleared and the
        /// token source is disposed and set to null, so a new run needs fresh lstSCMD entries.
        /// </summary>
        private void SceneTasks()
        {
            ConcurrentBag<Task> tasks = new ConcurrentBag<Task>();
            cts = new CancellationTokenSource();
            for (int i = 0; i < lstSCMD.Count; i++)
            {
                // Copies i so each lambda gets its own index; capturing the loop variable would
                // let the tasks see a later value.
                int iSeq = i;
                // Passing the token means a task not yet started when cancellation arrives never
                // runs. WaitAll then throws an AggregateException, which the catch logs.
                Task t = Task.Factory.StartNew(() => ScenesTask(iSeq), cts.Token);
                tasks.Add(t);
            }
            bSceneRunning = true;
            try
            {
                Task.WaitAll(tasks.ToArray());
            }
            catch (AggregateException ex)
            {
                LogFile.wrLog("[ex791]: SceneTasks(), " + ex.Message, false);
            }
            bSceneRunning = false;
            lstSCMD.Clear();
            cts.Dispose();
            cts = null;
        }

        /// <summary>
        /// Plays one program on one division. It first holds scene 0's sTime seconds without
        /// loading scene 0, so the division keeps its current setting, then runs transition 0 and
        /// waits its time plus one second. It then loops from scene 1: load the scene with
        /// SetDivLedMode, hold its sTime, run the transition with the same index and wait its time
        /// plus one. Example: sTime 3 and uTrTime 2 give 3 s of scene, then 3 s of transition.
        /// </summary>
        private void ScenesTask(int iTask)
        {
            int iCount = 0;
            int iScene = 1;

            // Returns early when the program list holds fewer entries than this task's index by
            // the time the task starts.
            if (iTask >= lstSCMD.Count)
            {
                LogFile.wrLog("[err_84]: index value is out of lstSCMD.", false);
                return;
            }

            SceneModeData_8295 scmd = lstSCMD[iTask];
            LogFile.wrLog(string.Format("<<<<<<<<<< [msg_85]: ScenesTask_{0} for Divison_{1} started >>>>>>>>>>", iTask, scmd.m_mcuDivs), false);
            iCount = scmd.m_lstSCD[0].sTime;
            for (; iCount > 0; iCount--)
            {
                if (cts.Token.IsCancellationRequested)
                {
                    LogFile.wrLog(string.Format("<<<<<<<<<< [msg_87]: ScenesTask_{0} for Divison_{1} break >>>>>>>>>>", iTask, scmd.m_mcuDivs), false);
                    LogFile.wrLog(string.Format("<<<<<<<<<< [msg_86]: ScenesTask_{0} for Divison_{1} finished >>>>>>>>>>", iTask, scmd.m_mcuDivs), false);
                    return;
                }
                Thread.Sleep(1000);
            }

            iCount = StartTransition(iTask, scmd.m_mcuDivs, 0);
            iCount++;
            for (; iCount > 0; iCount--)
            {
                if (cts.Token.IsCancellationRequested)
                {
                    LogFile.wrLog(string.Format("<<<<<<<<<< [msg_88]: ScenesTask_{0} for Divison_{1} break >>>>>>>>>>", iTask, scmd.m_mcuDivs), false);
                    LogFile.wrLog(string.Format("<<<<<<<<<< [msg_86]: ScenesTask_{0} for Divison_{1} finished >>>>>>>>>>", iTask, scmd.m_mcuDivs), false);
                    return;
                }
                Thread.Sleep(1000);
            }

            while (true)
            {
                if (iScene == scmd.m_lstSCD.Count - 1)
                {
                    iScene = 0;
                }

                SetDivLedMode(scmd.m_mcuDivs, scmd.m_lstSCD[iScene]);
                iCount = scmd.m_lstSCD[iScene].sTime;
                for (; iCount > 0; iCount--)
                {
                    if (cts.Token.IsCancellationRequested)
                    {
                        LogFile.wrLog(string.Format("<<<<<<<<<< [msg_89]: ScenesTask_{0} for Divison_{1} break >>>>>>>>>>", iTask, scmd.m_mcuDivs), false);
                        LogFile.wrLog(string.Format("<<<<<<<<<< [msg_86]: ScenesTask_{0} for Divison_{1} finished >>>>>>>>>>", iTask, scmd.m_mcuDivs), false);
                        return;
                    }
                    Thread.Sleep(1000);
                }

                iCount = StartTransition(iTask, scmd.m_mcuDivs, iScene);
                iCount++;
                for (; iCount > 0; iCount--)
                {
                    if (cts.Token.IsCancellationRequested)
                    {
                        LogFile.wrLog(string.Format("<<<<<<<<<< [msg_90]: ScenesTask_{0} for Divison_{1} break >>>>>>>>>>", iTask, scmd.m_mcuDivs), false);
                        LogFile.wrLog(string.Format("<<<<<<<<<< [msg_86]: ScenesTask_{0} for Divison_{1} finished >>>>>>>>>>", iTask, scmd.m_mcuDivs), false);
                        return;
                    }
                    Thread.Sleep(1000);
                }
                iScene++;
            }
        }

        /// <summary>
        /// Blinks by alternating frames while bPatchFlash stays set. After T1 - 20 ms it writes
        /// patchArr (records dark) and latches; after T2 - 20 ms it writes arr and latches. Both
        /// windows must exceed 20 ms, because Thread.Sleep throws ArgumentOutOfRangeException for
        /// negative values other than -1. bFlashPatchTaskRunning is cleared on exit so ApplySetting
        /// can go on.
        /// </summary>
        private void PatchFlashTask()
        {
            LogFile.wrLog("<<<<<<<<<<<<<<<<<<<<< [msg_792]: MCU_8295.PatchFlashTask is running. >>>>>>>>>>>>>>>>>>>>>>>", false);
            bFlashPatchTaskRunning = true;
            while (bPatchFlash)
            {
                Thread.Sleep(iPatchT1 - 20);
                ApplyPatch(patchArr);
                if (!bPatchFlash)
                {
                    break;
                }
                Thread.Sleep(iPatchT2 - 20);
                ApplyPatch(arr);
            }
            bFlashPatchTaskRunning = false;
            LogFile.wrLog("<<<<<<<<<<<<<<<<<<<<< [msg_793]: MCU_8295.PatchFlashTask is terminated. >>>>>>>>>>>>>>>>>>>>>>>", false);
        }

        /// <summary>
        /// Blinks a GPIO line through BeatGpioCtrl instead of rewriting records. It gives
        /// iFlashCount on/off pulses, then rests iFlashCycleTime, and repeats while bPatchFlash
        /// stays set. The flag is checked after each on phase and after each rest, and the line is
        /// driven to 0 after the loop so a stop does not leave it on.
        /// </summary>
        private void PatchFlashTask2()
        {
            LogFile.wrLog("<<<<<<<<<<<<<<<<<<<<< [msg_794]: MCU_8295.PatchFlashTask2 is running. >>>>>>>>>>>>>>>>>>>>>>>", false);
            bFlashPatchTaskRunning = true;
            bool bStop = false;
            while (bPatchFlash)
            {
                for (int i = 0; i < iFlashCount; i++)
                {
                    InvkSMBCtrl.BeatGpioCtrl(1);
                    Thread.Sleep(iFlashOnTime);
                    if (!bPatchFlash)
                    {
                        bStop = true;
                        break;
                    }
                    InvkSMBCtrl.BeatGpioCtrl(0);
                    Thread.Sleep(iFlashOffTime);
                }
                if (bStop || !bPatchFlash)
                {
                    break;
                }
                Thread.Sleep(iFlashCycleTime);
                if (!bPatchFlash)
                {
                    break;
                }
            }
            InvkSMBCtrl.BeatGpioCtrl(0);
            bFlashPatchTaskRunning = false;
            LogFile.wrLog("<<<<<<<<<<<<<<<<<<<<< [msg_795]: MCU_8295.PatchFlashTask2 is terminated. >>>>>>>>>>>>>>>>>>>>>>>", false);
        }

        /// <summary>
        /// Writes one frame of the software flash and latches all divisions. iOn 0 sends off_arr,
        /// the constructor's default records; any other value sends arr, which is only as fresh as
        /// the last ApplySetting or write_to_mcu. An exception ends the dark write at once with
        /// ERROR_INVALID_OPERATION and no latch. The lit write logs the exception and still
        /// latches.
        /// </summary>
        private uint FlashAction(int iOn)
        {
            uint ret = 0;
            int loops = NumOfDivs / 2;
            int i;
            byte cSize = 32;
            byte[] temp = new byte[32];

            if (lstSData == null)
            {
                return ERROR_INVALID_OPERATION;
            }

            if (iOn == 0)
            {
                for (i = 0; i < loops; i++)
                {
                    try
                    {
                        Buffer.BlockCopy(off_arr, i * 32, temp, 0, 32);
                        ret = InvkSMBCtrl.IT8295_Block_RW(IT2958_slvAddr, RegIndex[i], ref cSize, temp, 0, 0);
                        if (ret != ERROR_SUCCESS)
                        {
                            LogFile.wrLog("[err_196]: IT8295_Block_RW() fail.", false);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogFile.wrLog("[ex748]: " + ex.Message, false);
                        return ERROR_INVALID_OPERATION;
                    }
                }
            }
            else
            {
                for (i = 0; i < loops; i++)
                {
                    try
                    {
                        Buffer.BlockCopy(arr, i * 32, temp, 0, 32);
                        ret = InvkSMBCtrl.IT8295_Block_RW(IT2958_slvAddr, RegIndex[i], ref cSize, temp, 0, 0);
                        if (ret != ERROR_SUCCESS)
                        {
                            LogFile.wrLog("[err_198]: IT8295_Block_RW() fail.", false);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogFile.wrLog("[ex749]: " + ex.Message, false);
                        ret = ERROR_INVALID_OPERATION;
                    }
                }
            }

            return LatchSettings(-1);
        }

        /// <summary>
        /// Scales a color channel to 20 % with truncation, but a nonzero input never drops to 0.
        /// 255 gives 51 and 10 gives 2; 4 gives 0.8, which truncates to 0 and is raised to 1; 0
        /// stays 0.
        /// </summary>
        private byte ShrinkColor(byte cVal)
        {
            byte ret = 0;
            double dVal = cVal;
            if (cVal > 0)
            {
                dVal *= 0.2;
                ret = (byte)dVal;
                if (ret == 0)
                {
                    ret = 1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Pattern 0 skips the color writes and sends only the pattern. Otherwise the foreground
        /// goes to register 0x33 and the background to 0x34, each as four bytes in the order blue,
        /// green, red, 0 and each followed by a 20 ms pause; then the pattern byte goes to 0x35.
        /// Color write failures are only logged, and the value returned is that of the pattern
        /// write.
        /// </summary>
        private uint LED_Array_Ctrl_v1(ArrayPattern lPattern, Color fgColor, Color bgColor)
        {
            byte cSize = 4;
            byte[] fgBuff = new byte[cSize];
            byte[] bgBuff = new byte[cSize];

            if ((byte)lPattern != 0)
            {
                fgBuff[3] = 0;
                fgBuff[2] = fgColor.R;
                fgBuff[1] = fgColor.G;
                fgBuff[0] = fgColor.B;
                if (InvkSMBCtrl.IT8295_Block_RW(IT2958_slvAddr, 0x33, ref cSize, fgBuff, 0, 0) != ERROR_SUCCESS)
                {
                    LogFile.wrLog("[err_914]: LED_Array_Ctrl_v1(), Set array foreground color fail.", false);
                }
                Thread.Sleep(20);

                bgBuff[3] = 0;
                bgBuff[2] = bgColor.R;
                bgBuff[1] = bgColor.G;
                bgBuff[0] = bgColor.B;
                if (InvkSMBCtrl.IT8295_Block_RW(IT2958_slvAddr, 0x34, ref cSize, bgBuff, 0, 0) != ERROR_SUCCESS)
                {
                    LogFile.wrLog("[err_915]: LED_Array_Ctrl_v1(), Set array background color fail.", false);
                }
                Thread.Sleep(20);
            }

            uint ret = InvkSMBCtrl.MCU_Rw(IT2958_slvAddr, 0x35, (byte)lPattern, ref pNull, 0, 0);
            if (ret != ERROR_SUCCESS)
            {
                LogFile.wrLog("[err_916]: LED_Array_Ctrl_v1(), Set array pattern fail.", false);
            }
            return ret;
        }

        /// <summary>
        /// Sends a serialized frame block by block like ApplySetting, then latches with the word
        /// mask 0x01FF whatever the board, without touching FlashTimer or bPatchFlash. Failed or
        /// throwing blocks are logged and skipped, and only the latch result is returned.
        /// </summary>
        private uint ApplyPatch(byte[] byteArry)
        {
            int i;
            ushort usAck = 0;

            if (byteArry.Length < 1)
            {
                return ERROR_INVALID_OPERATION;
            }

            int loops = NumOfDivs / 2;
            byte cSize = 0;
            for (i = 0; i < loops; i++)
            {
                byte[] temp = new byte[32];
                cSize = 32;
                try
                {
                    Buffer.BlockCopy(byteArry, i * 32, temp, 0, 32);
                    if (InvkSMBCtrl.IT8295_Block_RW(IT2958_slvAddr, RegIndex[i], ref cSize, temp, 0, 0) != ERROR_SUCCESS)
                    {
                        LogFile.wrLog("[err_108]: IT8295_Block_RW() fail.", false);
                    }
                }
                catch (Exception ex)
                {
                    LogFile.wrLog("[ex743]: " + ex.Message, false);
                }
            }
            return InvkSMBCtrl.SMB_Word_RW(IT2958_slvAddr, 0x17, 0x00, 0x01FF, ref usAck);
        }

        /// <summary>
        /// Out-of-range speeds become 9, not the nearest bound: 12 and -3 both give 9. Callers
        /// handle -1 themselves before calling.
        /// </summary>
        private int IsValid_Speed(int sp)
        {
            if (sp < 0 || sp > 9)
            {
                return 9;
            }
            return sp;
        }

        /// <summary>
        /// Same rule for brightness levels, so an invalid level selects LedBrightness[9], the full
        /// 100.
        /// </summary>
        private int IsValid_Brightness(int bri)
        {
            if (bri < 0 || bri > 9)
            {
                return 9;
            }
            return bri;
        }

        /// <summary>
        /// Marshals each record into one unmanaged buffer of setting_ary_size bytes at offset i *
        /// structSize, copies the whole buffer into _array and frees the buffer. _array must hold
        /// at least setting_ary_size bytes, and dfAry must fit in that size; the constructor's
        /// record count sets both.
        /// </summary>
        private void CopyToArray(DataFormat_8295[] dfAry, ref byte[] _array)
        {
            IntPtr ip = Marshal.AllocHGlobal(setting_ary_size);
            for (int i = 0; i < dfAry.Length; i++)
            {
                Marshal.StructureToPtr(dfAry[i], ip + i * structSize, true);
            }
            Marshal.Copy(ip, _array, 0, setting_ary_size);
            Marshal.FreeHGlobal(ip);
        }

        /// <summary>
        /// Serializes all records into arr and sends them as NumOfDivs / 2 blocks of 32 bytes
        /// without latching, so Apply must follow before the chip uses them. Returns the status of
        /// the last block only.
        /// </summary>
        private uint write_to_mcu()
        {
            uint ret = 0;
            int i;
            DataFormat_8295[] tempAry = lstSData.ToArray();
            CopyToArray(tempAry, ref arr);

            int loops = NumOfDivs / 2;
            byte cSize = 32;
            for (i = 0; i < loops; i++)
            {
                byte[] temp = new byte[32];
                try
                {
                    Buffer.BlockCopy(arr, i * 32, temp, 0, 32);
                    ret = InvkSMBCtrl.IT8295_Block_RW(IT2958_slvAddr, RegIndex[i], ref cSize, temp, 0, 0);
                    if (ret != ERROR_SUCCESS)
                    {
                        LogFile.wrLog("[err_198]: IT8295_Block_RW() fail.", false);
                    }
                }
                catch (Exception ex)
                {
                    LogFile.wrLog("[ex749]: " + ex.Message, false);
                    ret = ERROR_INVALID_OPERATION;
                }
            }
            return ret;
        }

        /// <summary>
        /// Repeats the on/off burst of Apply every flash cycle. Because the burst runs inside the
        /// handler under lockObj, a burst longer than the interval delays the next tick.
        /// </summary>
        private void FlasgTimer_Tick(object sender, EventArgs e)
        {
            lock (lockObj)
            {
                // System.Timers.Timer can raise Elapsed after Enabled was set to false. This check
                // drops such a tick once the lock is obtained.
                if (!FlashTimer.Enabled)
                {
                    return;
                }
                for (int i = 0; i < iFlashCount; i++)
                {
                    FlashAction(1);
                    Thread.Sleep(iFlashOnTime);
                    FlashAction(0);
                    Thread.Sleep(iFlashOffTime);
                }
            }
        }
    }
}
