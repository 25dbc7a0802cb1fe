/*
 * Drives the LEDs of detected memory modules over SMBus by writing register and value pairs to
 * each detected module address. The constructor checks the SPD entries, then InitIxtelioMode
 * detects the modules through the first start command and writes the base registers under the bus
 * mutex. After that, SetLedEffect wraps each change in a start command and a done command, with
 * set_mode, set_color, set_bright, set_speed and the per-mode table writers in between. All of
 * them write through SMbusCommand and share cached mode, colour, brightness, speed and
 * colour-count fields, and several setters skip a write when the cached value already matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Norrano.ULightingEffects.LED_V4;
using Norrano.ULightingEffects.Metadata.SPD;
using Norrano.ULightingEffects.Utilities;

namespace Norrano.ULightingEffects.Devices.Kingston.MemoryModule
{
    /// <summary>
    /// One instance serves all detected modules at once: each register write goes to every address
    /// held in mArrayMcuSAddressInfos, in detection order.
    /// </summary>
    public class KingstonMemoryDeviceV5 : IUleDevice
    {
        #region Private Variables
        /// <summary>
        /// Chosen by the caller; when true, each bus access in this class uses Skx_SMB_ByteRW with
        /// first argument 0 and then 1 instead of MCU_Rw.
        /// </summary>
        private bool bIsSkxCpu = false;
        /// <summary>
        /// Shared by-ref argument passed as the last parameter of each bus call in this class.
        /// </summary>
        private Byte pNull = 0x00;
        #endregion

        #region Public Properties
        /// <summary>
        /// Set only by the constructor's checks; SetLedEffect and DarkOff touch the bus only while
        /// it is true.
        /// </summary>
        public bool IsSupported { get; set; }
        public UleMemDeviceVendor Vendor { get; set; }
        public UleDeviceTypes Type { get; set; }
        public string Manufacturer { get; set; }
        #endregion

        #region Private Constants
        /// <summary>
        /// Milliseconds slept after each ordinary register write per address and after each probe;
        /// with three modules, one broadcast write on the non-Skx path sleeps about 24 ms.
        /// </summary>
        private const int TimeGap = 8;
        /// <summary>
        /// Milliseconds slept by set_mode before it writes the effect-selection register.
        /// </summary>
        private const int SpecTimeGap = 30;
        #endregion

        #region Private Properties
        private UInt32 MbMcuFwVer { get; set; }
        private UInt16 ksSpeed { get; set; }
        /// <summary>
        /// Starts as Unknown, so the first set_mode call for any mode but Off differs from it and
        /// writes the register; set_color, set_bright and set_speed choose their behaviour from
        /// this value.
        /// </summary>
        private KingstonLedModeV5 ksCurrLedMode { get; set; } = KingstonLedModeV5.Unknown;
        /// <summary>
        /// Cached channel values that set_color compares against; they are kept in memory and not
        /// read back from the modules.
        /// </summary>
        private Byte bCurrColorR { get; set; } = 128;
        private Byte bCurrColorG { get; set; } = 128;
        private Byte bCurrColorB { get; set; } = 128;
        /// <summary>
        /// Cache of the last value given to set_bright, before its scaling by ten; starting at 7
        /// means a first Static request with brightness 6, raised to 7, writes nothing.
        /// </summary>
        private Byte bCurrBright { get; set; } = 7;
        /// <summary>
        /// Cache of the clamped speed; starting at 6 means a first Rainbow request with speed 6
        /// writes no speed register.
        /// </summary>
        private int bCurrSpeed { get; set; } = 6;
        /// <summary>
        /// Last colour integer passed to SetLedEffect, compared in its identical-request check.
        /// </summary>
        private int iCurrentColor { get; set; } = 0;
        /// <summary>
        /// Cached colour-count register; InitIxtelioMode sends this initial 1, and
        /// set_number_of_colors_byMode writes only when the wanted count differs.
        /// </summary>
        private Byte bCurrNumOfColors { get; set; } = 1;
        /// <summary>
        /// While true, set_color writes all three channels and then clears it; set_mode sets it on
        /// Off and on a successful switch to a non-Static effect.
        /// </summary>
        private bool bIsFirstTime { get; set; }
        /// <summary>
        /// Detected module addresses; empty until the first start command fills it by probing, and
        /// not cleared anywhere in this class.
        /// </summary>
        private List<KingstonMcuSAddrInfos> mArrayMcuSAddressInfos { get; set; }
        /// <summary>
        /// Set by ChkSpdCondition from the SPD pair (0, 20); set_mode uses it to choose the value
        /// written for Rainbow and RacingCar.
        /// </summary>
        private bool mBRacingNewEffectFlag { get; set; }
        #endregion

        /// <summary>
        /// The constructor does real bus traffic. It checks the SPD data and, if that passes, runs
        /// the full register initialisation. IsSupported ends up true only if both the SPD check
        /// and that initialisation succeed.
        /// </summary>
        public KingstonMemoryDeviceV5(MemorySPDDumpFile spdDumpInfos, UleMcuTypes mom, UInt32 uMcuOnMBFwVer, bool _bIsSkx)
        {
            UInt32 uStatus = 0;
            bIsSkxCpu = _bIsSkx;
            bIsFirstTime = true;
            mBRacingNewEffectFlag = false;
            IsSupported = false;
            // The SMBus helper library must be initialised before InitIxtelioMode issues any
            // transaction.
            InvkSMBCtrlHelper.Instance.LibInitial();
            // This list starts empty on purpose. The first start command sent by InitIxtelioMode
            // sees the empty list and fills it by probing addresses, instead of writing to them.
            mArrayMcuSAddressInfos = new List<KingstonMcuSAddrInfos>();

            // Besides the result, this check also sets mBRacingNewEffectFlag, which set_mode reads
            // later.
            IsSupported = IsKingsLedRamModule(spdDumpInfos);
            // Only modules that pass the SPD check are probed and initialised on the bus.
            if (IsSupported)
            {
                uStatus = InitIxtelioMode();
            }
            // InitIxtelioMode can fail after a passing SPD check, for example when no candidate
            // address answers; IsSupported then goes back to false, Vendor becomes Unknown, and
            // Type and Manufacturer keep their defaults.
            if (IsSupported && uStatus == Ule_Status.Status_SMB_SUCCESS)
            {
                Vendor = UleMemDeviceVendor.Kingston_D5;
                Type = UleDeviceTypes.MemoryModule;
                Manufacturer = "Kingston_D5 DDR";
            }
            else
            {
                Vendor = UleMemDeviceVendor.Unknown;
                IsSupported = false;
            }
        }

        #region Public Functions
        /// <summary>
        /// Applies one effect request as a start command, then mode-specific writes, then a done
        /// command. An argument equal to Ule_Const.UNDEFINED_VALUE skips the writes it feeds.
        /// newColor is an ARGB integer of which only R, G and B are used. In Static, Rainbow and
        /// RacingCar the brightness is raised by one before set_bright, so 4 becomes 5 and goes out
        /// as register value 50.
        /// </summary>
        public UInt32 SetLedEffect(UleLightingEffectModes effectMode, int newColor, int newBrightness, int newSpeed)
        {
            UInt32 uStatus = 0;
            KingstonLedModeV5 kgMode = KingstonLedModeV5.Unknown;
            // An undefined colour still converts here, but each set_color call below is guarded,
            // so it is never sent.
            Color c = Color.FromArgb(newColor);

            if (!IsSupported)
            {
                Utilities.LogFile.wrLog("KingstonRamLedObject.SetPattern() - bCanControl is false.");
                uStatus = Ule_Status.Status_SDK_UNSUPPORT_DEVICE;
                return uStatus;
            }
            kgMode = ConvertToKingston_LedMode(effectMode);
            // An identical request returns Status_SDK_UNSUPPORT_DEVICE with no bus traffic.
            // bCurrBright holds the value after the +1 (or the fixed 8 or 0). For example, a
            // Static request with brightness 5 stores 6, so repeating it with 5 does not match and
            // the writes run again.
            if (kgMode == ksCurrLedMode && newColor == iCurrentColor && newBrightness == bCurrBright && newSpeed == bCurrSpeed)
            {
                Utilities.LogFile.wrLog(string.Format("KingstonRamLedObject is the samre, Color=0x{0:x}, Brightness={1}, Speed={2} ", newColor, newBrightness, newSpeed));
                uStatus = Ule_Status.Status_SDK_UNSUPPORT_DEVICE;
                return uStatus;
            }
            // Stored before StartSetCmd, so even a request whose writes fail counts as current for
            // the check above.
            iCurrentColor = newColor;

            // While no module is known this call only probes and returns. Otherwise the start
            // value is broadcast to every detected module, and a failure returns before any effect
            // register is touched.
            uStatus = StartSetCmd();
            if (uStatus != 0)
            {
                Utilities.LogFile.wrLog("KingstonRamLedObject.StartSetCmd is false.");
                return uStatus;
            }

            switch (kgMode)
            {
                case KingstonLedModeV5.Off:
                    // For Off, set_mode writes nothing; it only records Off and sets bIsFirstTime
                    // so the next colour is written in full.
                    set_mode(KingstonLedModeV5.Off);
                    // set_bright refuses Off, so brightness register 0x20 gets 0 here, which darkens
                    // the LEDs before the done command below.
                    uStatus = SMbusCommand((Byte)KingstonCommandRegister.KCR_ALL_MODULE_LED_BRIGHTNESS, 0);
                    // Cached as 0 even if the write failed; that status is checked only at the
                    // done step below.
                    bCurrBright = 0;
                    break;
                case KingstonLedModeV5.Static:
                    // With an undefined colour the mode register is left alone, and the writes
                    // below follow whatever mode ksCurrLedMode already holds.
                    if (newColor != Ule_Const.UNDEFINED_VALUE)
                    {
                        uStatus = set_mode(kgMode);
                        if (uStatus != 0)
                        {
                            Utilities.LogFile.wrLog("KingstonRamLedObject.Static set_mode is false.");
                            return uStatus;
                        }
                    }
                    // Static needs one colour; while the cache already holds 1 this writes
                    // nothing, and its status is not checked.
                    set_number_of_colors_byMode(kgMode);
                    if (newColor != Ule_Const.UNDEFINED_VALUE)
                    {
                        // A set_color failure is only logged; with a defined brightness, the next
                        // assignment replaces its status.
                        uStatus = set_color(c.R, c.G, c.B);
                        if (uStatus != 0)
                        {
                            Utilities.LogFile.wrLog("KingstonRamLedObject.Static set_color is false.");
                        }
                    }
                    if (newBrightness != Ule_Const.UNDEFINED_VALUE)
                    {
                        // A set_bright failure returns at once, so no done command is sent for
                        // this request.
                        uStatus = set_bright(++newBrightness);
                        if (uStatus != 0)
                        {
                            Utilities.LogFile.wrLog("KingstonRamLedObject.Static set_bright is false.");
                            return uStatus;
                        }
                    }
                    break;
                case KingstonLedModeV5.Rainbow:
                case KingstonLedModeV5.RacingCar:
                    // Each assignment in this case replaces the previous status without a check,
                    // and the done command's status then replaces them all. For RacingCar,
                    // set_speed only caches the speed; Rainbow gets its SpeedTimingKsD5 entry.
                    if (newColor != Ule_Const.UNDEFINED_VALUE)
                        uStatus = set_mode(kgMode);
                    if (newSpeed != Ule_Const.UNDEFINED_VALUE)
                        uStatus = set_speed(newSpeed);
                    if (newBrightness != Ule_Const.UNDEFINED_VALUE)
                        uStatus = set_bright(++newBrightness);
                    break;
                case KingstonLedModeV5.Breath:
                    if (newColor != Ule_Const.UNDEFINED_VALUE)
                        uStatus = set_mode(kgMode);
                    if (newColor != Ule_Const.UNDEFINED_VALUE)
                        uStatus = set_color(c.R, c.G, c.B);
                    // The breath table writes need both speed and brightness. They index the
                    // tables with the raw values, not the +1 used for Static, so both must lie
                    // within the tables' row range.
                    if (newSpeed != Ule_Const.UNDEFINED_VALUE && newBrightness != Ule_Const.UNDEFINED_VALUE)
                        uStatus = SetBreathModeCmds(kgMode, newSpeed, newBrightness);
                    // set_speed always sends 0 for Breath and Flash; the cached speed becomes 0,
                    // and the write is skipped when it already was 0.
                    uStatus = set_speed(0);
                    // A fixed 8 (register value 80) whatever level was asked; the requested level
                    // was already written through the breath brightness table.
                    if (newBrightness != Ule_Const.UNDEFINED_VALUE)
                        uStatus = set_bright(8);
                    break;
                case KingstonLedModeV5.Dynamic:
                    // Dynamic writes the mode even when the colour is undefined.
                    uStatus = set_mode(kgMode);
                    // SetColorCycleModeCmds uses only the speed, but it runs only when brightness
                    // is defined too; it loads the cycle timing row and raises the colour count to
                    // 7.
                    if (newSpeed != Ule_Const.UNDEFINED_VALUE && newBrightness != Ule_Const.UNDEFINED_VALUE)
                        uStatus = SetColorCycleModeCmds(kgMode, newSpeed);
                    // set_bright has no Dynamic case, so this writes nothing and returns
                    // Status_SDK_UNSUPPORT_DEVICE, which the done command's status then replaces.
                    if (newBrightness != Ule_Const.UNDEFINED_VALUE)
                        uStatus = set_bright(8);
                    break;
                case KingstonLedModeV5.Flash:
                    if (newColor != Ule_Const.UNDEFINED_VALUE)
                        uStatus = set_mode(kgMode);
                    // Flash sends speed register 0 before the colour, while Breath sends it after
                    // its table writes.
                    uStatus = set_speed(0);
                    if (newColor != Ule_Const.UNDEFINED_VALUE)
                        uStatus = set_color(c.R, c.G, c.B);
                    // Same raw-index rule as Breath; SetFlashModeCmds also sets the direction
                    // register to 1.
                    if (newSpeed != Ule_Const.UNDEFINED_VALUE && newBrightness != Ule_Const.UNDEFINED_VALUE)
                        uStatus = SetFlashModeCmds(kgMode, newSpeed, newBrightness);
                    if (newBrightness != Ule_Const.UNDEFINED_VALUE)
                        uStatus = set_bright(8);
                    break;
                // ConvertToKingston_LedMode returns none of Rhythm, DFlash or Unknown, so no call
                // in this method reaches this case; such a mode would get only the start and done
                // commands.
                case KingstonLedModeV5.Rhythm: //ignore
                case KingstonLedModeV5.DFlash: //ignore
                default:
                    break;
            }

            // Off sends done only if the brightness write succeeded. Every other mode sends it
            // whatever happened before, and its status replaces whatever the case left in uStatus.
            if (kgMode == KingstonLedModeV5.Off && uStatus == 0)
            {
                //To enhance LED drity data issue, always send command Done after send Off command
                uStatus = SetCmdDone();

            }
            else if (kgMode != KingstonLedModeV5.Off)
            {
                uStatus = SetCmdDone();
            }

            if (uStatus != 0)
            {
                Utilities.LogFile.wrLog("KingstonRamLedObject.SetCmdDone is false.");
                return uStatus;
            }

            return uStatus;
        }

        public void Reset()
        {

        }

        /// <summary>
        /// Requests Off with colour 0 and brightness 0 through SetLedEffect. Unlike SetLedEffect,
        /// an unsupported device returns 0 here instead of Status_SDK_UNSUPPORT_DEVICE.
        /// </summary>
        public UInt32 DarkOff()
        {
            UInt32 uStatus = 0;
            if (!IsSupported)
            {
                Utilities.LogFile.wrLog("Kingston.TurnOff() - bCanControl is false.");
                return uStatus;
            }
            uStatus = SetLedEffect(UleLightingEffectModes.Off, 0, 0, Ule_Const.UNDEFINED_VALUE);
            return uStatus;
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Returns true only when every SPD entry names the expected manufacturer, compared
        /// upper-cased and trimmed, and ChkSpdCondition accepts the dump. An exception, such as a
        /// null manufacturer string, gives false and a log line. With no entries the loop passes,
        /// but ChkSpdCondition then returns false, so an empty dump is rejected.
        /// </summary>
        private bool IsKingsLedRamModule(MemorySPDDumpFile spdDumpInfos)
        {
            Boolean bResult = true;
            if (spdDumpInfos == null)
            {
                return false;
            }
            try
            {
                foreach (MemorySPDInfo sb in spdDumpInfos.SPDInfos)
                {
                    if ((sb.Manufacture.ToUpper().Trim() != "KINGSTON"))
                    {
                        return false;
                    }
                }
                bResult = ChkSpdCondition(spdDumpInfos);
            }
            catch (Exception eg)
            {
                bResult = false;
                LogFile.wrLog("Kingston.IsKingsLedRamModule get exception:" + eg.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Accepts the dump only if each entry's (X243, X244) pair is one of the eight listed; the
        /// first other pair ends the loop with false, and an empty list stays false.
        /// mBRacingNewEffectFlag is rewritten for each accepted entry, so the last one decides it:
        /// entries (0, 20) then (0, 17) give true with the flag false.
        /// </summary>
        private Boolean ChkSpdCondition(MemorySPDDumpFile spdDumpInfos)
        {
            Boolean bResult = false;

            if (spdDumpInfos == null)
            {
                return bResult;
            }
            try
            {
                foreach (MemorySPDInfo sb in spdDumpInfos.SPDInfos)
                {
                    if ((sb.X243 == 0 && sb.X244 == 17)
                        || (sb.X243 == 1 && sb.X244 == 16)
                        || (sb.X243 == 2 && sb.X244 == 18)
                        || (sb.X243 == 3 && sb.X244 == 18)
                        || (sb.X243 == 4 && sb.X244 == 18)
                        || (sb.X243 == 0 && sb.X244 == 20)
                        || (sb.X243 == 0 && sb.X244 == 32)
                        || (sb.X243 == 2 && sb.X244 == 32)
                        )
                    {
                        bResult = true;
                        mBRacingNewEffectFlag = ((sb.X243 == 0 && sb.X244 == 20) ? true : false);
                    }
                    else
                    {
                        bResult = false;
                        break;
                    }
                }
            }
            catch (Exception eg)
            {
                bResult = false;
                LogFile.wrLog("Kingston.ChkSpdCondition get exception:" + eg.Message);
            }
            return bResult;
        }

        /// <summary>
        /// DFlash and every unlisted effect fall back to Static, and SELTEVIA_Rainbow maps to
        /// RacingCar; no input yields Rhythm, DFlash or Unknown.
        /// </summary>
        private KingstonLedModeV5 ConvertToKingston_LedMode(UleLightingEffectModes iPattern)
        {
            switch (iPattern)
            {
                case UleLightingEffectModes.Off:
                    return KingstonLedModeV5.Off;
                case UleLightingEffectModes.Still:
                    return KingstonLedModeV5.Static;
                case UleLightingEffectModes.Breath:
                    return KingstonLedModeV5.Breath;
                case UleLightingEffectModes.Cycle:
                    return KingstonLedModeV5.Dynamic;
                case UleLightingEffectModes.Rainbow:
                    return KingstonLedModeV5.Rainbow;
                case UleLightingEffectModes.Flash:
                    return KingstonLedModeV5.Flash;
                case UleLightingEffectModes.DFlash:
                    return KingstonLedModeV5.Static;
                case UleLightingEffectModes.SELTEVIA_Rainbow:
                    return KingstonLedModeV5.RacingCar;
                default:
                    return KingstonLedModeV5.Static;
            }
        }

        /// <summary>
        /// High byte of a 16-bit value: 0x1234 gives 0x12.
        /// </summary>
        private Byte GetMSB(UInt16 uVal)
        {
            return (Byte)(uVal >> 8);
        }

        /// <summary>
        /// Low byte of a 16-bit value: 0x1234 gives 0x34.
        /// </summary>
        private Byte GetLSB(UInt16 uVal)
        {
            return (Byte)(uVal & 0xFF);
        }

        /// <summary>
        /// Called once from the constructor while the address list is still empty. Under the SMBus
        /// mutex, its first StartSetCmd detects the modules. It then writes the master/slave role,
        /// the 21-entry cycle colour table, the register that must be cleared after mode
        /// parameters, the module count and the colour count. It ends with a done command whose
        /// status is ignored. Any failed write returns its status at once, and the finally block
        /// releases the bus on every exit, including the early returns.
        /// </summary>
        private UInt32 InitIxtelioMode()
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            Byte bMcuRegOffset = Ule_Const.KsMcuCmdOffset;
            Byte bMcuRegValue = 0x00;

            // A null list returns success without bus traffic; the constructor creates the list
            // before calling this method.
            if (mArrayMcuSAddressInfos == null) return uStatus;

            try
            {
                UleMutexAssistant.Open();
                // Waits with no timeout. In this class only this method takes the bus mutex, so
                // SetLedEffect's writes run outside it.
                if (!UleMutexAssistant.WaitSmBus(Ule_SDK_API.INFINITE))
                {
                    uStatus = Ule_Status.Status_SDK_UNSUPPORT_DEVICE;
                    return uStatus;
                }
                // With the list empty, this call is the detection itself: each probe write already
                // carries the start value, so the found modules have received the start command.
                uStatus = StartSetCmd();
                if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                {
                    return uStatus;
                }

                //LED Strip
                bMcuRegValue = (Byte)(mArrayMcuSAddressInfos.Count - 1); // one is mb
                // On the non-Skx path, SMbusCommand lowers this value by one after each module:
                // with three modules the first gets 2, the second 1 and the third 0. On the Skx
                // path every module gets the same value.
                bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_MASTER_SLAVE_ROLE;
                uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                {
                    return uStatus;
                }

                //Cycle_timing
                for (Byte i = 0; i < 21; ++i)
                {
                    bMcuRegValue = LEDTiming.KsD5CycleColor[i];
                    // Register offsets run consecutively from KCR_COLOR0_RED, so entry i of
                    // KsD5CycleColor goes to that offset plus i.
                    bMcuRegOffset = (Byte)(KingstonCommandRegister.KCR_COLOR0_RED + i);
                    uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                }

                //Important: we must write 0x0D = 0x00 after we program the mode parameters. 
                bMcuRegValue = 0x00;
                bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_IR_DELAY_TIME;
                uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                {
                    return uStatus;
                }

                //Num_of_addr
                bMcuRegValue = (Byte)(mArrayMcuSAddressInfos.Count);
                // The full number of detected addresses, unlike the role register above, which
                // starts from one less.
                bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_NUMBER_OF_DIMMS;
                uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                {
                    return uStatus;
                }

                //Num_of_color
                bMcuRegValue = bCurrNumOfColors;
                // Sends the cached count, 1 at construction, so later set_number_of_colors_byMode
                // comparisons match what the modules hold.
                bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_NUMBER_OF_COLORS;
                uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                {
                    return uStatus;
                }

                //Load initial data
                SetCmdDone();
            }
            catch (Exception e)
            {
                // An exception becomes Status_SDK_UNSUPPORT_DEVICE, which makes the constructor
                // mark the device unsupported.
                uStatus = Ule_Status.Status_SDK_UNSUPPORT_DEVICE;
                LogFile.wrLog("[SmbProtocol]: SwitchTo(), " + e.Message, false);
            }
            finally
            {
                UleMutexAssistant.ReleaseSmBus();
            }
            return uStatus;
        }

        /// <summary>
        /// Probes four fixed candidate addresses by writing the start value to the command offset,
        /// and appends each address that accepts it to the given list. Returns success when at
        /// least one address was added; with none, the last probe's failure status is returned. It
        /// is called only while the list is empty, so no address is added twice.
        /// </summary>
        private UInt32 DetectSMbusDevice(List<KingstonMcuSAddrInfos> kingstonMcuSAddrInfos)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            Byte bRegIndex = Ule_Const.KsMcuCmdOffset;
            Byte bRegVal = Ule_Const.KsCmdVal_Start_Poweron;
            List<Byte> byteArry = new List<Byte>
            {
                0xC0,
                0xC2,
                0xC4,
                0xC6
            };

            if (bIsSkxCpu)
            {
                foreach (Byte rAddr in byteArry)
                {
                    uStatus = InvkSMBCtrl.Skx_SMB_ByteRW(0, rAddr, bRegIndex, bRegVal, ref pNull);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        // On the Skx path, an address that does not respond on both buses is
                        // skipped, as on the non-Skx path.
                        continue;
                    }
                    Thread.Sleep(TimeGap);
                    uStatus = InvkSMBCtrl.Skx_SMB_ByteRW(1, rAddr, bRegIndex, bRegVal, ref pNull);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        continue;
                    }
                    Thread.Sleep(TimeGap);
                    // This is always true here, because both failure cases above have already
                    // moved on to the next address.
                    if (uStatus == Ule_Status.Status_SMB_SUCCESS)
                    {
                        KingstonMcuSAddrInfos ka = new KingstonMcuSAddrInfos(rAddr, true);
                        kingstonMcuSAddrInfos.Add(ka);
                    }
                }
            }
            else
            {
                foreach (Byte rAddr in byteArry)
                {
                    // Each non-Skx probe gets a single attempt, unlike the three in SMbusCommand,
                    // and the 8 ms pause follows every probe whether or not it answered.
                    uStatus = InvkSMBCtrl.MCU_Rw(rAddr, bRegIndex, bRegVal, ref pNull);
                    if (uStatus == Ule_Status.Status_SMB_SUCCESS)
                    {
                        KingstonMcuSAddrInfos ka = new KingstonMcuSAddrInfos(rAddr, true);
                        kingstonMcuSAddrInfos.Add(ka);
                    }
                    Thread.Sleep(TimeGap);
                }

            }
            if (kingstonMcuSAddrInfos.Count > 0)
            {
                uStatus = Ule_Status.Status_SMB_SUCCESS;
            }

            return uStatus;
        }

        /// <summary>
        /// Broadcasts one register write to every detected address in list order and returns the
        /// first failure, so later modules stay unwritten. A start command while the list is empty
        /// runs DetectSMbusDevice and returns without a further broadcast. With an empty list, any
        /// other command writes nothing and returns success.
        /// </summary>
        private UInt32 SMbusCommand(Byte bRegOffset, Byte bVal)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            // True only for the three colour-0 channel registers; the non-Skx path then pauses 1
            // ms per module instead of 8.
            Boolean bDboostFlg = bRegOffset == (Byte)KingstonCommandRegister.KCR_COLOR0_RED
                                || bRegOffset == (Byte)KingstonCommandRegister.KCR_COLOR0_GREEN
                                || bRegOffset == (Byte)KingstonCommandRegister.KCR_COLOR0_BLUE
                ? true : false;

            if (bRegOffset == Ule_Const.KsMcuCmdOffset && bVal == Ule_Const.KsCmdVal_Start_Poweron)
            {
                if (mArrayMcuSAddressInfos.Count == 0 || mArrayMcuSAddressInfos == null)
                {
                    // Detection appends into this same list, so from then on every broadcast
                    // targets the found addresses.
                    uStatus = DetectSMbusDevice(mArrayMcuSAddressInfos);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }

                    if (mArrayMcuSAddressInfos.Count == 0)
                    {
                        uStatus = Ule_Status.Status_SMB_UNSUPPORT_NEW_DEVICE;
                        return uStatus;
                    }

                    // The start value is not broadcast again here, because the probe writes
                    // already carried it.
                    return uStatus;
                }
            }

            if (bIsSkxCpu)
            {
                // Each Skx write goes once with first argument 0 and once with 1, pausing 8 ms
                // after each. This path has no retry and no log line, and the role value is not
                // lowered per module.
                foreach (KingstonMcuSAddrInfos ng in mArrayMcuSAddressInfos)
                {
                    uStatus = InvkSMBCtrl.Skx_SMB_ByteRW(0, ng.bMcuSlaveAddress, bRegOffset, bVal, ref pNull);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                    Thread.Sleep(TimeGap);
                    uStatus = InvkSMBCtrl.Skx_SMB_ByteRW(1, ng.bMcuSlaveAddress, bRegOffset, bVal, ref pNull);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                    Thread.Sleep(TimeGap);
                }
            }
            else
            {
                foreach (KingstonMcuSAddrInfos ng in mArrayMcuSAddressInfos)
                {
                    uStatus = InvkSMBCtrl.MCU_Rw(ng.bMcuSlaveAddress, bRegOffset, bVal, ref pNull);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        // The second and third attempts go out back to back, with no pause between
                        // them.
                        uStatus = InvkSMBCtrl.MCU_Rw(ng.bMcuSlaveAddress, bRegOffset, bVal, ref pNull);
                        if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                        {
                            uStatus = InvkSMBCtrl.MCU_Rw(ng.bMcuSlaveAddress, bRegOffset, bVal, ref pNull);
                        }
                        if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                        {
                            return uStatus;
                        }
                    }
                    if (bDboostFlg)
                    {
                        Thread.Sleep(1);
                    }
                    else
                    {
                        Thread.Sleep(TimeGap);
                    }
                    // One log line per successful write per address.
                    LogFile.wrLog(string.Format("Address={0:x},RegOffset={1:x},newVal=0x{2:x}"
                        , ng.bMcuSlaveAddress, bRegOffset, bVal));
                    if (bRegOffset == (Byte)KingstonCommandRegister.KCR_MASTER_SLAVE_ROLE)
                    {
                        // Lowered after the write, so the next address in list order gets one
                        // less.
                        --bVal;
                    }
                }
            }


            return uStatus;
        }

        /// <summary>
        /// Writes brightness, then red, green and blue, directly through SMbusCommand without
        /// set_color's change checks. The brightness byte goes out as given, without set_bright's
        /// scaling by ten. The colour cache is updated only when all four writes succeed, and
        /// bCurrBright is left unchanged.
        /// </summary>
        private UInt32 SetStaticColorFast(Byte r, Byte g, Byte b, Byte brightness)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;

            //Bright
            uStatus = SMbusCommand((Byte)KingstonCommandRegister.KCR_ALL_MODULE_LED_BRIGHTNESS, brightness);
            if (uStatus != Ule_Status.Status_SMB_SUCCESS)
            {
                return uStatus;
            }
            //Color
            uStatus = SMbusCommand((Byte)KingstonCommandRegister.KCR_COLOR0_RED, r);
            if (uStatus != Ule_Status.Status_SMB_SUCCESS)
            {
                return uStatus;
            }
            uStatus = SMbusCommand((Byte)KingstonCommandRegister.KCR_COLOR0_GREEN, g);
            if (uStatus != Ule_Status.Status_SMB_SUCCESS)
            {
                return uStatus;
            }
            uStatus = SMbusCommand((Byte)KingstonCommandRegister.KCR_COLOR0_BLUE, b);
            if (uStatus != Ule_Status.Status_SMB_SUCCESS)
            {
                return uStatus;
            }

            bCurrColorR = r;
            bCurrColorG = g;
            bCurrColorB = b;

            return uStatus;
        }

        /// <summary>
        /// Being async void, it returns to its caller at the await, so the 5 ms delay holds up
        /// nothing and cannot be awaited.
        /// </summary>
        private async void DelayTimer10m()
        {
            await Task.Delay(5);
        }

        /// <summary>
        /// Broadcasts the start value to the command offset; while no module has been detected yet,
        /// the call performs detection instead, as SMbusCommand shows.
        /// </summary>
        private UInt32 StartSetCmd()
        {
            Byte bMcuRegOffset = Ule_Const.KsMcuCmdOffset;
            Byte bMcuRegValue = Ule_Const.KsCmdVal_Start_Poweron;

            return SMbusCommand(bMcuRegOffset, bMcuRegValue);
        }

        /// <summary>
        /// Broadcasts the done value to the command offset and then logs the cached mode; the log
        /// line is written even when the write failed.
        /// </summary>
        private UInt32 SetCmdDone()
        {
            Byte bMcuRegOffset = Ule_Const.KsMcuCmdOffset;
            Byte bMcuRegValue = Ule_Const.KsCmdValue_Done;

            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            LogFile.wrLog(string.Format("End of {0}_mode command.", ksCurrLedMode));
            return uStatus;
        }

        /// <summary>
        /// Writes the colour count even if it matches the cache, and caches it only after success.
        /// </summary>
        private UInt32 set_number_of_colors(Byte number)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            var bMcuRegOffset = KingstonCommandRegister.KCR_NUMBER_OF_COLORS;

            //do not check the number of colors of current mode first
            uStatus = SMbusCommand((Byte)bMcuRegOffset, number);
            if (uStatus != Ule_Status.Status_SMB_SUCCESS)
            {
                return uStatus;
            }
            bCurrNumOfColors = number;
            return uStatus;
        }

        /// <summary>
        /// Picks 7 colours for Dynamic and 1 for every other mode. It writes only when that differs
        /// from the cache, and a failed write leaves the cache as it was. Example: after a Dynamic
        /// request the cache holds 7, so the next Static request writes 1.
        /// </summary>
        private UInt32 set_number_of_colors_byMode(KingstonLedModeV5 mode)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            var bMcuRegOffset = KingstonCommandRegister.KCR_NUMBER_OF_COLORS;
            Byte numOfColors = 1;     //only dynamic need to set 7.

            if (mode == KingstonLedModeV5.Dynamic) numOfColors = 7;

            if (numOfColors != bCurrNumOfColors)
            {
                uStatus = SMbusCommand((Byte)bMcuRegOffset, numOfColors);
                if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                {
                    return uStatus;
                }
            }
            bCurrNumOfColors = numOfColors;
            return uStatus;
        }

        /// <summary>
        /// Writes the effect-selection register only when the mode differs from ksCurrLedMode,
        /// after a 30 ms pause. Static records the new mode even if the write failed and leaves
        /// bIsFirstTime as it was. The other effects record the mode and set bIsFirstTime only on
        /// success. Off writes nothing and only records itself, and Unknown or Rhythm change
        /// nothing.
        /// </summary>
        private UInt32 set_mode(KingstonLedModeV5 mode)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            Byte bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_LIGHT_EFFECT_SELECTION;

            switch (mode)
            {
                case KingstonLedModeV5.Static:
                    if (ksCurrLedMode != KingstonLedModeV5.Static)
                    {

                        Thread.Sleep(SpecTimeGap);
                        uStatus = SMbusCommand(bMcuRegOffset, (Byte)mode);
                        ksCurrLedMode = KingstonLedModeV5.Static;
                    }
                    break;
                case KingstonLedModeV5.Rainbow:
                case KingstonLedModeV5.Breath:
                case KingstonLedModeV5.Dynamic:
                case KingstonLedModeV5.Flash:
                case KingstonLedModeV5.DFlash:
                case KingstonLedModeV5.RacingCar:
                    if (ksCurrLedMode != mode)
                    {
                        Thread.Sleep(SpecTimeGap);
                        // Some modes send a fixed value instead of their enum value: Flash sends
                        // 3, Rainbow sends 13 while mBRacingNewEffectFlag is set, and RacingCar
                        // sends 1 while it is clear. So with the flag set RacingCar sends its own
                        // enum value, and with it clear Rainbow does.
                        if (mode == KingstonLedModeV5.Flash)
                        {
                            uStatus = SMbusCommand(bMcuRegOffset, 3);
                        }
                        else if (mBRacingNewEffectFlag && mode == KingstonLedModeV5.Rainbow)
                        {
                            uStatus = SMbusCommand(bMcuRegOffset, 13);
                        }
                        else if (!mBRacingNewEffectFlag && mode == KingstonLedModeV5.RacingCar)
                        {
                            uStatus = SMbusCommand(bMcuRegOffset, 1);
                        }
                        else
                        {
                            uStatus = SMbusCommand(bMcuRegOffset, (Byte)mode);
                        }
                    }
                    if (ksCurrLedMode != mode && uStatus == Ule_Status.Status_SMB_SUCCESS)
                    {
                        ksCurrLedMode = mode;
                        bIsFirstTime = true;
                        LogFile.wrLog(string.Format("KingstonRamLedObject  ksCurrLedMode set_mode = {0}", ksCurrLedMode));
                    }
                    break;
                case KingstonLedModeV5.Off:
                    ksCurrLedMode = mode;
                    bIsFirstTime = true;
                    break;
            }

            return uStatus;
        }

        /// <summary>
        /// Sends a full sequence: start, Static mode, zero in all three channels, quick mode 1, and
        /// a done command written as the literal 0x42. Every status is discarded and no cache is
        /// updated, so set_mode and set_color still compare against their earlier values.
        /// </summary>
        private void SetQuickModeOn()
        {
            Byte bMcuRegOffset = Ule_Const.KsMcuCmdOffset;
            Byte bMcuRegValue = Ule_Const.KsCmdVal_Start_Poweron;//Set Control cmd
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_LIGHT_EFFECT_SELECTION;
            bMcuRegValue = (Byte)KingstonLedModeV5.Static;    //set Static mode
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_COLOR0_RED;
            bMcuRegValue = 0x00;    //Set Red color is 0
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_COLOR0_GREEN;
            bMcuRegValue = 0x00;    //Set Green color is 0
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_COLOR0_BLUE;
            bMcuRegValue = 0x00;    //Set Blue color is 0
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_QUICK_MODE;
            bMcuRegValue = 0x01;    //Set Quick Mode to 1, Quick LED On Mode
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = Ule_Const.KsMcuCmdOffset;
            bMcuRegValue = 0x42;//Set Done CMD
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
        }

        /// <summary>
        /// The same sequence with Off mode, quick mode 0 and Ule_Const.KsCmdValue_Done as the last
        /// command; every status is discarded and no cache changes.
        /// </summary>
        private void SetQuickModeOff()
        {
            Byte bMcuRegOffset = Ule_Const.KsMcuCmdOffset;
            Byte bMcuRegValue = Ule_Const.KsCmdVal_Start_Poweron;//Set Control cmd
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_LIGHT_EFFECT_SELECTION;
            bMcuRegValue = (Byte)KingstonLedModeV5.Off;    //set Off mode
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_COLOR0_RED;
            bMcuRegValue = 0x00;    //Set Red color is 0
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_COLOR0_GREEN;
            bMcuRegValue = 0x00;    //Set Green color is 0
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_COLOR0_BLUE;
            bMcuRegValue = 0x00;    //Set Blue color is 0
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_QUICK_MODE;
            bMcuRegValue = 0x00;    //Set Quick Mode to 0, Quick LED Off Mode
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
            bMcuRegOffset = Ule_Const.KsMcuCmdOffset;
            bMcuRegValue = Ule_Const.KsCmdValue_Done;//Set Done CMD
            uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
        }

        /// <summary>
        /// Only Static, Breath and Flash take a colour; in any other current mode nothing is
        /// written and success is returned. After a mode change (bIsFirstTime) all three channels
        /// are written. Otherwise only channels that differ from the cache are written, each with
        /// one extra retry on top of those in SMbusCommand. Example: cache (128, 128, 128) and
        /// request (128, 0, 128) writes green only. A failure during the full write returns with
        /// bIsFirstTime still set, so the next call writes all three again.
        /// </summary>
        private UInt32 set_color(Byte newValR, Byte newValG, Byte newValB)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            var bRegR = KingstonCommandRegister.KCR_COLOR0_RED;
            var bRegG = KingstonCommandRegister.KCR_COLOR0_GREEN;
            var bRegB = KingstonCommandRegister.KCR_COLOR0_BLUE;

            switch (ksCurrLedMode)
            {
                case KingstonLedModeV5.Static:
                case KingstonLedModeV5.Breath:
                case KingstonLedModeV5.Flash:
                    if (bIsFirstTime)
                    {
                        uStatus = SMbusCommand((Byte)bRegR, newValR);
                        if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                        {
                            return uStatus;
                        }
                        bCurrColorR = newValR;

                        uStatus = SMbusCommand((Byte)bRegG, newValG);
                        if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                        {
                            return uStatus;
                        }
                        bCurrColorG = newValG;

                        uStatus = SMbusCommand((Byte)bRegB, newValB);
                        if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                        {
                            return uStatus;
                        }
                        bCurrColorB = newValB;
                        LogFile.wrLog(string.Format("newValR={0}, newValG={1}, newValB={2}", newValR, newValG, newValB));
                        bIsFirstTime = false;
                    }
                    else
                    {
                        if (bCurrColorR != newValR)
                        {
                            uStatus = SMbusCommand((Byte)bRegR, newValR);
                            if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                            {
                                uStatus = SMbusCommand((Byte)bRegR, newValR);
                                if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                                {
                                    return uStatus;
                                }
                            }
                            bCurrColorR = newValR;
                            LogFile.wrLog(string.Format("newValR={0}", newValR));
                        }

                        if (bCurrColorG != newValG)
                        {
                            uStatus = SMbusCommand((Byte)bRegG, newValG);
                            if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                            {
                                uStatus = SMbusCommand((Byte)bRegG, newValG);
                                if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                                {
                                    return uStatus;
                                }
                            }
                            bCurrColorG = newValG;
                            LogFile.wrLog(string.Format("newValG={0}", newValG));
                        }

                        if (bCurrColorB != newValB)
                        {
                            uStatus = SMbusCommand((Byte)bRegB, newValB);
                            if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                            {
                                uStatus = SMbusCommand((Byte)bRegB, newValB);
                                if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                                {
                                    return uStatus;
                                }
                            }
                            bCurrColorB = newValB;
                            LogFile.wrLog(string.Format("newValB={0}", newValB));
                        }
                    }
                    break;
            }

            return uStatus;
        }

        /// <summary>
        /// Negative values become 0, and a value equal to bCurrBright is skipped. The register gets
        /// the value times ten, cast to a byte: 8 sends 80, while 26 gives 260, which the cast
        /// reduces to 4, so only 0 to 25 map directly. Dynamic, Off and any other unlisted mode
        /// return Status_SDK_UNSUPPORT_DEVICE without writing or caching.
        /// </summary>
        private UInt32 set_bright(int newBright)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            Byte bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_ALL_MODULE_LED_BRIGHTNESS;

            if (newBright < 0)
            {
                newBright = 0;
            }
            if (bCurrBright == newBright)
            {
                return uStatus;
            }
            //convert Brightness to D5 Spec
            Byte tempBright = (Byte)(newBright * 10);
            switch (ksCurrLedMode)
            {
                case KingstonLedModeV5.Rainbow:
                case KingstonLedModeV5.Static:
                case KingstonLedModeV5.Breath:
                case KingstonLedModeV5.Flash:
                case KingstonLedModeV5.RacingCar:
                    uStatus = SMbusCommand(bMcuRegOffset, tempBright);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                    break;
                default:
                    uStatus = Ule_Status.Status_SDK_UNSUPPORT_DEVICE;
                    return uStatus;
            }
            // The unscaled value is cached, so the equality test above compares values on the same
            // scale.
            bCurrBright = (Byte)newBright;

            return uStatus;
        }

        /// <summary>
        /// Clamps the speed to 0 through 6 and skips a value equal to bCurrSpeed. Breath and Flash
        /// always write 0; Dynamic and Rainbow write the SpeedTimingKsD5 entry at the clamped
        /// index, so 9 becomes 6 and sends entry 6. Static, RacingCar, DFlash and other modes write
        /// nothing but still cache the speed, so a later Rainbow request with that same speed skips
        /// the write.
        /// </summary>
        private UInt32 set_speed(int newSpeed)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            Byte bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_SPEED;
            Byte bRegVal = 0;
            if (newSpeed <= 0)
            {
                newSpeed = 0;
            }
            else if (newSpeed > 6)
            {
                newSpeed = 6;
            }

            if (newSpeed == bCurrSpeed)
            {
                return uStatus;
            }
            // Modes outside both groups leave bRegVal at 0, but the switch below writes nothing
            // for them.
            if (ksCurrLedMode == KingstonLedModeV5.Breath || ksCurrLedMode == KingstonLedModeV5.Flash)
            {
                bRegVal = 0x00;
            }
            else if (ksCurrLedMode == KingstonLedModeV5.Dynamic || ksCurrLedMode == KingstonLedModeV5.Rainbow)
            {
                bRegVal = LEDTiming.SpeedTimingKsD5[newSpeed];
            }

            switch (ksCurrLedMode)
            {
                case KingstonLedModeV5.Rainbow:
                case KingstonLedModeV5.Breath:
                case KingstonLedModeV5.Dynamic:
                case KingstonLedModeV5.Flash:
                    uStatus = SMbusCommand(bMcuRegOffset, bRegVal);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                    bCurrSpeed = newSpeed;
                    break;
                case KingstonLedModeV5.DFlash:
                default:
                    //Don't control the Speed of D_Flash
                    bCurrSpeed = newSpeed;
                    return uStatus;
            }

            return uStatus;
        }

        /// <summary>
        /// For Breath only: sets the colour count to 1, without checking that status. It then
        /// writes row newSpeed of KsD5BreathTiming to five consecutive registers from
        /// KCR_BREATH_UP_MID_TIMER, and row newBrightness of KsD5BreathBrightness to three
        /// registers from KCR_BREATH_MAX_BRIGHTNESS. Any other mode returns success with no writes.
        /// The first failing write returns and skips the rest.
        /// </summary>
        private UInt32 SetBreathModeCmds(KingstonLedModeV5 mode, int newSpeed, int newBrightness)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            Byte bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_UNKNOWN;
            Byte bMcuRegValue = 0x00;
            Byte i = 0;


            if (mode == KingstonLedModeV5.Breath)
            {
                set_number_of_colors_byMode(mode);
                //Set Time
                for (i = 0; i < 5; ++i)
                {
                    bMcuRegValue = LEDTiming.KsD5BreathTiming[newSpeed, i];
                    bMcuRegOffset = (Byte)(KingstonCommandRegister.KCR_BREATH_UP_MID_TIMER + i);
                    uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                }

                //Set brightness
                for (i = 0; i < 3; ++i)
                {
                    bMcuRegValue = LEDTiming.KsD5BreathBrightness[newBrightness, i];
                    bMcuRegOffset = (Byte)(KingstonCommandRegister.KCR_BREATH_MAX_BRIGHTNESS + i);
                    uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                }
            }
            return uStatus;
        }

        /// <summary>
        /// For Flash only: writes 1 to the direction register, then three brightness registers,
        /// then five timing registers from KsD5FlashTiming, and finally sets the colour count to 1
        /// without checking that status. Both indexes are used as given. The first failing write
        /// returns and skips the rest.
        /// </summary>
        private UInt32 SetFlashModeCmds(KingstonLedModeV5 mode, int newSpeed, int newBrightness)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            Byte bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_UNKNOWN;
            Byte bMcuRegValue = 0x00;
            Byte i = 0;

            if (mode == KingstonLedModeV5.Flash) //This mode for kingston is set on pattern only on cmd
            {
                bMcuRegValue = 0x01;
                bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_DIRECTION;
                uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                {
                    return uStatus;
                }

                for (i = 0; i < 3; ++i)
                {
                    // Flash reuses the breath brightness table and the same three brightness
                    // registers.
                    bMcuRegValue = LEDTiming.KsD5BreathBrightness[newBrightness, i];
                    bMcuRegOffset = (Byte)(KingstonCommandRegister.KCR_BREATH_MAX_BRIGHTNESS + i);
                    uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                }

                for (i = 0; i < 5; ++i)
                {
                    bMcuRegValue = LEDTiming.KsD5FlashTiming[newSpeed, i];
                    // Flash timing rows go into the same five timer registers that Breath uses.
                    bMcuRegOffset = (Byte)(KingstonCommandRegister.KCR_BREATH_UP_MID_TIMER + i);
                    uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                }
                set_number_of_colors_byMode(mode);
            }

            return uStatus;
        }

        /// <summary>
        /// For Dynamic only: writes row newSpeed of KsD5CycleTiming to four registers from
        /// KCR_COLOR_HOLDER_TIMER_MSB. It then writes the first three KsD5CycleColor entries back
        /// into the colour-0 registers, replacing any colour set_color left there in Static, Breath
        /// or Flash mode. Finally it raises the colour count to 7. Any other mode returns success
        /// with no writes.
        /// </summary>
        private UInt32 SetColorCycleModeCmds(KingstonLedModeV5 mode, int newSpeed)
        {
            UInt32 uStatus = Ule_Status.Status_SMB_SUCCESS;
            Byte bMcuRegOffset = (Byte)KingstonCommandRegister.KCR_UNKNOWN;
            Byte bMcuRegValue = 0x00;
            Byte i = 0;

            if (mode == KingstonLedModeV5.Dynamic)
            {
                //Set Time
                for (i = 0; i < 4; ++i)
                {
                    bMcuRegValue = LEDTiming.KsD5CycleTiming[newSpeed, i];
                    bMcuRegOffset = (Byte)(KingstonCommandRegister.KCR_COLOR_HOLDER_TIMER_MSB + i);
                    uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                }

                //Set color
                for (i = 0; i < 3; ++i)
                {
                    bMcuRegValue = LEDTiming.KsD5CycleColor[i];
                    bMcuRegOffset = (Byte)(KingstonCommandRegister.KCR_COLOR0_RED + i);
                    uStatus = SMbusCommand(bMcuRegOffset, bMcuRegValue);
                    if (uStatus != Ule_Status.Status_SMB_SUCCESS)
                    {
                        return uStatus;
                    }
                }

                set_number_of_colors_byMode(mode);
            }

            return uStatus;
        }
        #endregion
    }
}
