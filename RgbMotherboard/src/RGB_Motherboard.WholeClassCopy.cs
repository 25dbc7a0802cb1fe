/*
 * Drives motherboard RGB lighting through one of three controller paths chosen once at
 * construction: a USB HID collection of MCUs (coll97), a single MCU_8295 object, or a dynamically
 * loaded IO lighting control object. The constructor resolves file locations and then calls
 * Initial. Initial reads the board and LED ids, picks the controller in LedFuncSupported, loads
 * the zone layout and saved user settings, connects to HID devices and starts background tasks for
 * config parsing and strip scanning. Public methods for static colour, Apply options, calibration
 * and direct strip control then branch on the flags Initial set, chiefly bInit, bCtrlFromUsb and
 * bUseIT8295. Settings persist to usdata2.xml or rgbcfg.xml and to the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using System.Xml;
using System.Threading;
using System.Drawing;
using RGBFI;
using RgbCommon;
using RgbMotherboard.IT8295;
using RgbMotherboard.IT8297_5702;

namespace RgbMotherboard
{
    /// <summary>
    /// Implements the colour, correction and digital-strip interfaces over whichever controller
    /// Initial selected; most public methods assume the constructor finished and only some check
    /// bInit first.
    /// </summary>
    public class RGB_Motherboard : IRGBDev, ICorrection, IDStripLight
    {
        #region "Internal Definition"
        /// <summary>
        /// Internal helpers return these Win32-style codes, where 0 means success; SUCCEEDED folds
        /// any nonzero value into E_FAIL for the public methods.
        /// </summary>
        internal const UInt32 ERROR_SUCCESS = 0;
        internal const UInt32 ERROR_INVALID_OPERATION = 4317;
        internal const Int32 S_OK = 0;
        /// <summary>
        /// The standard COM failure HRESULT, written with unchecked because the literal does not
        /// fit a signed 32-bit int.
        /// </summary>
        internal const Int32 E_FAIL = unchecked((Int32)0x80004005);
        /// <summary>
        /// Bit flags that ParseCfgXml ORs together into iPinCfg and that GetPinConfiguration hands
        /// out, so one value can describe several headers at once.
        /// </summary>
        internal enum ccPIN_CFG
        {
            none = 0,
            parallel_pin_len_down = 0x00000001,
            parallel_pin_num_down = 0x00000002,
            parallel_pin_len_up = 0x00000010,
            parallel_pin_len_rgb = 0x00000004,
            parallel_pin_num_rgb = 0x00000008,
            parallel_pin_num_digit = 0x00000020,
            parallel_pin_num_pch = 0x00000040,
            /// <summary>
            /// The four "_other" flags replace an incomplete down or rgb pair: ParseCfgXml clears
            /// the pair's two bits and sets one of these instead.
            /// </summary>
            parallel_pin_len_down_other = 0x00010000,
            parallel_pin_cnt_down_other = 0x00020000,
            parallel_pin_len_rgb_other = 0x00040000,
            parallel_pin_cnt_rgb_other = 0x00080000,
            /// <summary>
            /// Used only when the first MCU reports Gen2 strip support; otherwise pin numbers 0 and
            /// 1 of an ltype "4" entry map to the parallel rgb flags.
            /// </summary>
            gen2_for_ESPI = 0x00000100,
            gen2_for_LPC = 0x00000080,
            digital_header = 0x00100000
        }

        /// <summary>
        /// Zone count read from the layout XML; it also sets how many RGBVal entries GetLayoutInfo
        /// puts into RGBs.
        /// </summary>
        private int ledZone = 0;                //LOGO, PCIE, LEFT/OFF, QLED
        private int DevsCount = 0;              //Connected HID device count

        /// <summary>
        /// Set from the "cor" attribute of the matched board node in GetLayoutInfo;
        /// PrepareCorrection uses it to pick the per-strip parameter table on the USB path.
        /// </summary>
        private int cor_type = 0;
        /// <summary>
        /// Case number from the rgbcfg.xml mono_line list, filled in by the background ParseCfgXml
        /// task, so it reads 0 until that task has matched an entry.
        /// </summary>
        private int iSpecial = 0;
        /// <summary>
        /// Written from the Gen2 scan task in Initial, or right away when no Gen2 support exists;
        /// read by GetGen2ScanState.
        /// </summary>
        private int iGen2ScanDone = 0;          //0: unset, 1: done
        /// <summary>
        /// Final pin flag set from ParseCfgXml; stays none until that background task matches a
        /// layout.
        /// </summary>
        private int iPinCfg = (int)ccPIN_CFG.none;

        /// <summary>
        /// LedIdv3 feeds siv_Pid and the IO lighting constructor, while LedIdv4 is the id most
        /// branches compare against and the source of uChipId and LedFuncType.
        /// </summary>
        private UInt32 LedIdv3 = 0;
        private UInt32 LedIdv4 = 0;
        private UInt32 siv_Pid = 0;
        /// <summary>
        /// Bits 20 to 23 of LedIdv4, derived in LedFuncSupported; zero makes every ModeSupport call
        /// return false.
        /// </summary>
        private UInt32 LedFuncType = 0;         //LED Function Type
        /// <summary>
        /// Top five bits of LedIdv4 (LedIdv4 &gt;&gt; 27), compared with the "cid" attribute in the
        /// layout XML.
        /// </summary>
        private UInt32 uChipId;
        private UInt32 ModelType = 0;
        private UInt32 ioPinConfigType = 0;
        private UInt32 McuFwVer = 0;
        private UInt32 uIT8295_FwVer = 0;

        private bool bAllWave = false;
        private bool bX299_Ues_IT8297 = false;
        private bool bB365_Use_IT8297 = false;
        private bool bBreathSupport = false;
        private bool bBeatSupport = false;
        private bool bAutoSupport = false;
        private bool bFlashSupport = false;
        private bool bRandomSupport = false;
        private bool bWaveSupport = false;
        private bool bDFlashSupport = false;
        private bool bWave1Support = false;
        private bool bWave2Support = false;
        private bool bUseIT8295 = false;
        private bool bUseIT8297 = false;
        private bool bUseIT5702 = false;
        private bool bUseIT5711 = false;
        /// <summary>
        /// True when the selected controller is reached over USB HID through coll97; most public
        /// methods branch on this before the bUseIT8295 path.
        /// </summary>
        private bool bCtrlFromUsb = false;
        /// <summary>
        /// Copied from the first MCU before ParseCfgXml starts, because that task reads it while
        /// mapping pin flags.
        /// </summary>
        private bool bSuppGen2Strip = false;

        private uResult uSMBCtrlInitSucc;

        /// <summary>
        /// Passed to the MCU_8295 constructor; it is never changed from -1 before that call.
        /// </summary>
        private int it8295_max_divs = -1;
        private int iPwrStaCurVal = 99;         //99: don't support
        /// <summary>
        /// Result of Initial; SetAllLedColor and Apply return E_FAIL at once when it is false.
        /// </summary>
        private bool bInit = true;              //true is initialize successfully.
        /// <summary>
        /// True while an advanced or effect mode owns the LEDs; SetAllLedColor tears those effects
        /// down once and then clears it, so later static colours skip the teardown.
        /// </summary>
        private bool bInAdvanced = true;
        /// <summary>
        /// Gate for all correction calls; nothing changes it from true, so the gated branches
        /// always run.
        /// </summary>
        private bool bCorr = true;              //have calibration trigger function ?
        /// <summary>
        /// Folder later passed to each MCU object and to the collection as its working path; the
        /// constructor points it at the base directory when rgbcfg.xml is not next to the assembly.
        /// </summary>
        private string CurrentPath1 = "";
        private string szAssemblyPath = "";
        private string CfgXml = "";
        private string usdata2Xml = "";
        private string modelName = "Unknown";   //Motherboard name
        private string sLedPwrStaSetupData = "";
        private string IOLightDll = "IOLight.dll";
        /// <summary>
        /// The temp folder in which the Gen2 header JSON files are named.
        /// </summary>
        private string SysTmpPath = Path.GetTempPath();

        /// <summary>
        /// Controller kind chosen by LedFuncSupported, or by ConnectMCU_2 for boards without a
        /// known LED function; its enum order matters because LedFuncSupported and ParseCfgXml
        /// compare it with &gt; and &lt;=.
        /// </summary>
        private LED_CTRL_BY LedCtrlBy = LED_CTRL_BY.Unknown;
        /// <summary>
        /// Report lengths filled by the HID connect call; the MCU constructors index it by device
        /// number, so it allows up to 256 devices.
        /// </summary>
        private HID_ReportByteLengt[] MyReportLength = new HID_ReportByteLengt[256];
        /// <summary>
        /// Owns every USB MCU; its first entry, lstM97[0], is the one the direct-strip and Gen2
        /// methods talk to.
        /// </summary>
        private Collection_8297 coll97 = new Collection_8297();

        /// <summary>
        /// Zone-to-output map read from the embedded layout XML and copied into whichever
        /// controller object Initial creates.
        /// </summary>
        private List<LED_LAYOUT> lstLayout = new List<LED_LAYOUT>();
        /// <summary>
        /// Board id, LED id and case number triples read from rgbcfg.xml; the first triple matching
        /// the current ids sets iSpecial.
        /// </summary>
        private List<SpecialCaseInfo> lstSCInfo = new List<SpecialCaseInfo>();
        private List<LightLayoutInfo> lstLLayout = new List<LightLayoutInfo>();  //for IO Lighting
        /// <summary>
        /// Current per-zone settings, filled from usdata2.xml at start, replaced by JSON in Apply,
        /// serialised by GetLedSetting and written back by SaveUsdata2Xml.
        /// </summary>
        private List<LEDParam> lstParam = new List<LEDParam>();

        /// <summary>
        /// Sized and filled by connect_to_mcu on each successful connect, then walked by the two
        /// connect loops.
        /// </summary>
        private Connected_Devices[] cdevlist;
        private MCU_8295 mcu8295 = null;
        /// <summary>
        /// Late-bound object for the IO lighting path, created by reflection in Initial so no
        /// compile-time reference to its type is needed.
        /// </summary>
        private dynamic assLedIoControl;
        private McuType mcuType;
        /// <summary>
        /// Filled from the MCU collection after a Gen2 scan and serialised by GetDStripCfg.
        /// </summary>
        private Gen2StripCfg gen2_strip_cfg = new Gen2StripCfg();

        #endregion

        #region "Object Instantiation"
        //Constructor
        public RGB_Motherboard()
        {
            #region "Get Assembly path value"
            //Assembly path value
            Assembly DllAssembly = Assembly.GetExecutingAssembly();
            // Location is the full file path of this assembly; the next two lines cut it down to
            // its folder.
            szAssemblyPath = DllAssembly.Location;
            int idx = szAssemblyPath.LastIndexOf('\\');
            // Keeps everything through the last backslash, so the folder ends in a separator and
            // file names can be appended directly; with no backslash, idx is -1 and the result is
            // an empty string.
            szAssemblyPath = szAssemblyPath.Substring(0, idx + 1);
            #endregion

            #region "Initial Log file"
            // The log path is set first so that every message from Initial, called at the end of
            // the constructor, goes to this file.
            LogFile.m_logfile = szAssemblyPath + "RgbMotherboard_Log.txt";
            LogFile.wrLog("[msg_000]: RgbMotherboard_Log.txt Path = " + LogFile.m_logfile);
            #endregion

            // Stays 0 unless Initial reaches a branch that assigns one of its 0x100000x values.
            DevId = 0;

            #region rgbcfg.xml & usdata2.xml
            CfgXml = szAssemblyPath + "rgbcfg.xml";
            usdata2Xml = szAssemblyPath + "usdata2.xml";
            #endregion

            #region "Created Json files"
            // Must be set before Initial, which hands it to the MCU objects and the collection as
            // their working folder.
            CurrentPath1 = szAssemblyPath;  //importance value

            // Prefixed before the fallback below, so this name always uses the assembly folder
            // even when CurrentPath1 later moves to the base directory.
            IOLightDll = IOLightDll.Insert(0, CurrentPath1);
            //=======================================================================================
            jsFiles.ArgbG2Header0Info = SysTmpPath + "ArgbG2Header0Info.json";
            // These JSON paths live in the system temp folder rather than beside the assembly.
            jsFiles.ArgbG2Header1Info = SysTmpPath + "ArgbG2Header1Info.json";
            jsFiles.ArgbG2Header2Info = SysTmpPath + "ArgbG2Header2Info.json";
            jsFiles.ArgbG2Header3Info = SysTmpPath + "ArgbG2Header3Info.json";
            //=======================================================================================
            jsFiles.ArgbG2Header0Setting = SysTmpPath + "ArgbG2Header0Setting.json";
            jsFiles.ArgbG2Header1Setting = SysTmpPath + "ArgbG2Header1Setting.json";
            jsFiles.ArgbG2Header2Setting = SysTmpPath + "ArgbG2Header2Setting.json";
            jsFiles.ArgbG2Header3Setting = SysTmpPath + "ArgbG2Header3Setting.json";
            #endregion

            //add various mb use same rgbcfg.xml
            if (!File.Exists(CfgXml))
            {
                // Both the config file and CurrentPath1 move to the application base directory
                // together, so the MCU objects look in the same folder the config was found in.
                CfgXml = AppDomain.CurrentDomain.BaseDirectory + "rgbcfg.xml";
                CurrentPath1 = AppDomain.CurrentDomain.BaseDirectory;
            }

            //add various mb use same usdata2.xml
            if (!File.Exists(usdata2Xml))
            {
                // This fallback does not touch CurrentPath1; ParseUsdata2Xml and SaveUsdata2Xml
                // fall back again to rgbcfg.xml if this file is also missing.
                usdata2Xml = AppDomain.CurrentDomain.BaseDirectory + "usdata2.xml";
            }
            
            LogFile.wrLog("[msg_4522]: rgbcfg.xml path = " + CfgXml);

            // Runs last because it reads CfgXml and usdata2Xml and needs the log path; a false
            // result only disables SetAllLedColor and Apply, the other public methods still run.
            bInit = Initial();
            if (!bInit)
            {
                LogFile.wrLog("***[err_1001]***: RGB_Motherboard(), Initial() return fail");
            }
        }
        #endregion //End of Object Instantiation

        public string DeviceName { get; private set; }
        /// <summary>
        /// Filled by GetLayoutInfo with one entry per zone; Apply option 1 reads one colour per
        /// zone from it.
        /// </summary>
        public IRGBValCollection RGBs { get; set; }
        /// <summary>
        /// Input text for Apply: JSON for options 3, 501 and 502, a 0 or 1 for option 101 and an
        /// "a,b" pair for option 504.
        /// </summary>
        public string sInfo { get; set; }
        /// <summary>
        /// Set by Initial and CheckMcuOnLine to 0x1000001 for the USB and 8295 paths, 0x1000003 for
        /// the IO path and 0x1000002 when only the HID devices were probed.
        /// </summary>
        public int DevId { get; private set; }
        public MBIdentify MB_Id { get; private set; }
        public PLATFORM MB_Platform { get; private set; }
        
        /// <summary>
        /// Returns S_OK or E_FAIL; when neither the USB path nor a live mcu8295 exists, uResult
        /// stays 0 and the call reports success without touching any device.
        /// </summary>
        public int SetAllLedColor(UInt32 rgb_val)
        {
            UInt32 uResult = 0;

            if (!bInit)
                return E_FAIL;

            if (bCtrlFromUsb)
            {
                // Drops the top byte so only 24 colour bits reach the device; for example
                // 0xFF00FF00 becomes 0x0000FF00.
                rgb_val &= 0xFFFFFF;
                if (bInAdvanced)
                {
                    // All running effect tasks and direct strip control are stopped and the
                    // parameters cleared before a static colour is sent, so a running effect
                    // cannot overwrite it.
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();
                    coll97.disable_DLED_direct_control(SEL_DSTRIP.ALL);
                    coll97.ClearParameter();
                    // SpinUntil with a condition that is never true simply waits the full 25 ms,
                    // giving the device time between commands.
                    SpinWait.SpinUntil(() => false, 25);
                    if (iSpecial == 1)
                    {
                        // For special boards a static mode on division 3 is written and cleared
                        // first, with 25 ms pauses between the steps.
                        coll97.AdvancedSetMode2(3, LMode_8297.Static, 0, true); //special case
                        SpinWait.SpinUntil(() => false, 25);
                        coll97.ClearParameter();
                        SpinWait.SpinUntil(() => false, 25);
                    }
                    // Cleared so the next static colour skips this teardown until an Apply option
                    // sets the flag again.
                    bInAdvanced = false;
                }
                uResult = set_led_color_by_usb(rgb_val);
            }
            else if (bUseIT8295 && mcu8295 != null)
            {
                // Static mode on the 8295 controller; the final argument differs from the false
                // that option 504 of Apply passes.
                uResult = mcu8295.SetLedEffect(LMode_8295.Static, (int)rgb_val, 0, 0x9, true);
            }

            return SUCCEEDED(uResult);
        }

        public void QueryInfo(int Option)
        {
            //null
        }

        /// <summary>
        /// Runs one numbered action, then, on the USB path and only while first is still true,
        /// commits with coll97.Apply and ApplyArgb20Eff; on the 8295 path ApplySetting runs
        /// whatever first holds. Unknown options return E_FAIL before any commit.
        /// </summary>
        public int Apply(int Option)
        {
            UInt32 uResult = 0;
            int state = -1;
            // Default wave arguments, used by option 503 and by option 504 when sInfo has no
            // comma.
            int arg1 = 5;
            int arg2 = 8;
            // Cases that already drive the device themselves set this false so the shared commit
            // step after the switch does not run on the USB path.
            bool first = true;

            if (!bInit)
                return E_FAIL;

            switch (Option)
            {
                //IRGBDev
                case 1: //ADVANCED
                    bInAdvanced = true;
                    // Writes each zone colour from RGBs as a static colour, zone index i being the
                    // division index; the commit after the switch then applies them.
                    for (int i = 0; i < RGBs.Count; i++)
                    {
                        if (bCtrlFromUsb)
                        {
                            set_divis_color_by_usb(i, RGBs[i].RGBtoUInt32());
                        }
                        else if (bUseIT8295)
                        {
                            mcu8295.AdvancedSetMode(i, LMode_8295.Static, RGBs[i].RGBtoUInt32());
                        }
                    }
                    break;
                case 2: //QUICK
                    first = false;
                    break;
                case 3: //ADVANCED_BY_STRING
                    bInAdvanced = true;
                    if (bCtrlFromUsb)
                    {
                        // Parses the JSON in sInfo through the controller and then takes back its
                        // parameter list, so GetLedSetting reports what the controller actually
                        // accepted.
                        uResult = coll97.AdvnacedSetMode(sInfo, iSpecial);
                        lstParam = coll97.GetLedParamList();
                    }
                    else if (bUseIT8295)
                    {
                        uResult = mcu8295.jsAdvancedSetMode(sInfo);
                        lstParam = mcu8295.GetLedParamList();
                    }
                    else
                    {
                        // Neither USB nor 8295: the settings go to the IO lighting object one zone
                        // at a time.
                        SetIoLedMode(sInfo);
                    }
                    break;
                case 4: //ADVANCED_BY_STRING_NEW
                    // Only clears parameters; first is false so nothing is committed.
                    coll97.ClearParameter();
                    first = false;
                    break;
                case 5: //ADVANCED_BY_STRING_NEW_FOR_IT8297
                    break;
                case 6:
                    coll97.StopScnTasks();
                    break;
                case 7: //DELADY_OFF
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();
                    break;
                case 8:
                    coll97.StartARGB20AdvEffect(LED_Strip.Strip_0);
                    break;
                case 9:
                    coll97.StartARGB20AdvEffect(LED_Strip.Strip_1);
                    break;
                // Options 21 to 24 run the same steps for strips 0 to 3: stop all effects, rescan
                // that strip, refresh gen2_strip_cfg and save, with first left true so the result
                // is committed.
                case 21:
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();
                    coll97.ScanGen2StripLeds(LED_Strip.Strip_0);
                    coll97.UpdateGen2StripCfg(ref gen2_strip_cfg);
                    coll97.SaveLedParameters();
                    break;
                case 22:
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();
                    coll97.ScanGen2StripLeds(LED_Strip.Strip_1);
                    coll97.UpdateGen2StripCfg(ref gen2_strip_cfg);
                    coll97.SaveLedParameters();
                    break;
                case 23:
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();
                    coll97.ScanGen2StripLeds(LED_Strip.Strip_2);
                    coll97.UpdateGen2StripCfg(ref gen2_strip_cfg);
                    coll97.SaveLedParameters();
                    break;
                case 24:
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();
                    coll97.ScanGen2StripLeds(LED_Strip.Strip_3);
                    coll97.UpdateGen2StripCfg(ref gen2_strip_cfg);
                    coll97.SaveLedParameters();
                    break;
                //IDStripLight
                case 101:
                    // int.Parse throws on text that is not a number and nothing in Apply catches
                    // it; numbers other than 0 and 1 leave the switch with uResult 0.
                    int vsb5_on = int.Parse(sInfo);
                    if (vsb5_on != 0 && vsb5_on != 1)
                        break;

                    uResult = InvkSMBCtrl.SetLedPwrStateToBios(vsb5_on);
                    // Only the save call's result survives, so a failure from the state write
                    // alone is not reported.
                    uResult = InvkSMBCtrl.SaveToBios();
                    break;
                case 501: //IO and IO+RGB advanced set
                    // IsNullOrWhiteSpace alone would cover all three tests; when sInfo is empty
                    // the earlier lstParam is kept.
                    if (sInfo != null && !string.IsNullOrEmpty(sInfo) && !string.IsNullOrWhiteSpace(sInfo))
                    {
                        lstParam = (List<LEDParam>)Json_Fun.From_Json_String(sInfo, typeof(List<LEDParam>));
                    }

                    // The same teardown as options 502 and 503: stop effects and direct control,
                    // clear, wait 25 ms, turn the LEDs off, wait again.
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.disable_DLED_direct_control(SEL_DSTRIP.ALL);
                    coll97.ClearParameter();
                    SpinWait.SpinUntil(() => false, 25);
                    coll97.TurnOffLed();
                    SpinWait.SpinUntil(() => false, 25);

                    // First match wins, so the board-and-LED-id pairs must stay ahead of the wider
                    // chk_platform_for_wave1 test; for example a board in that list with a LED id
                    // not named above falls through to the wave1 mode.
                    if ((MB_Id == MBIdentify.Z390_AORUS_MASTER_1 && LedIdv4 == 0x124001DF)
                        || (MB_Id == MBIdentify.B460I_AORUS_PRO_WIFI && LedIdv4 == 0x027001DF))
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.Lighting, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.Z390_AORUS_MASTER_1 && LedIdv4 == 0x123001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.RainbowWave_1, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.A320M_S2H && LedIdv4 == 0x026001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.RainbowWave, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.A320M_S2H && LedIdv4 == 0x015001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.RainbowWaveDirectMode, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.H370M_DS3H && LedIdv4 == 0x023001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.PanelChange, 0, 0, 0x9);
                    }
                    else if (chk_platform_for_wave1())
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.HDRawDataFromAPP, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B450_AORUS_PRO && LedIdv4 == 0x01B001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.NarutoMode, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B450_AORUS_PRO && LedIdv4 == 0x029001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.RevengerMode, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B450_AORUS_PRO && LedIdv4 == 0x028001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.GAMINGBOXMode, 0, 0, 0x9);
                    }
                    else if ((MB_Id == MBIdentify.B450_AORUS_PRO || MB_Id == MBIdentify.B450M_DS3H) && bWave1Support)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.HDRawDataFromAPP, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.Z370_AORUS_GAMING_7_WB)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.RainbowWave_Alt, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.Z270X_GAMING_K3 && (LedIdv4 == 0x029001DF || LedIdv4 == 0x02B001DF))
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.LightEffRevisedE, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.Z270X_GAMING_K3 && LedIdv4 == 0x02C001DF)
                    {
                        // Parameters are cleared a second time before this mode.
                        coll97.ClearParameter();
                        uResult = coll97.SetLedEffect(LMode_8297.RGB4Mode, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B150M_DS3H && LedIdv4 == 0x029001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.LightEffRevisedA, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B550I_AORUS_PRO_AX && LedIdv4 == 0x023001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.LightEffRevisedG, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B150_AORUS_GAMING_7 && LedIdv4 == 0x024001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.LightEffRevisedC, 0, 0, 0x9);
                    }
                    else if (DeviceName.ToLower() == "x570 aorus xtreme")
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.LightEffRevisedI, 0, 0, 0x9);
                    }
                    else if (DeviceName.ToLower() == "z390 aorus xtreme waterforce")
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.PanelChange_Alt, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B550M_AORUS_PRO && LedIdv4 == 0x017001DF)
                    {
                        coll97.ClearParameter();
                        uResult = coll97.SetLedEffect(LMode_8297.RGB4Mode, 0, 0, 0x9);
                    }
                    else
                    {
                        // Fallback mode for every board and LED id not matched above.
                        uResult = coll97.SetLedEffect(LMode_8297.HDRawDataFromIOL, 0, 0, 0x9);
                    }

                    // Marks that an effect now owns the LEDs, so the next SetAllLedColor tears it
                    // down first.
                    bInAdvanced = true;
                    first = false;
                    break;
                case 502:
                    if (sInfo != null && !string.IsNullOrEmpty(sInfo) && !string.IsNullOrWhiteSpace(sInfo))
                    {
                        lstParam = (List<LEDParam>)Json_Fun.From_Json_String(sInfo, typeof(List<LEDParam>));
                    }

                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.disable_DLED_direct_control(SEL_DSTRIP.ALL);
                    coll97.ClearParameter();
                    SpinWait.SpinUntil(() => false, 25);
                    coll97.TurnOffLed();
                    SpinWait.SpinUntil(() => false, 25);

                    // Mirrors option 501 with each branch's second mode; here the wave2 list also
                    // contains the board ids that 501 checks after its wave1 test, so their LED-id
                    // branches are kept above it.
                    if (MB_Id == MBIdentify.Z390_AORUS_MASTER_1 && LedIdv4 == 0x124001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.Breathing, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.Z390_AORUS_MASTER_1 && LedIdv4 == 0x123001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.Breathing_1, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.A320M_S2H && LedIdv4 == 0x026001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.Circulation, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.A320M_S2H && LedIdv4 == 0x015001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.ForcedDirectMode, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.H370M_DS3H && LedIdv4 == 0x023001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.ButtonEffect, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B450_AORUS_PRO && LedIdv4 == 0x01B001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.NarutoMode_2, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B450_AORUS_PRO && LedIdv4 == 0x029001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.RevengerMode_2, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B450_AORUS_PRO && LedIdv4 == 0x028001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.GAMINGBOXMode_2, 0, 0, 0x9);
                    }
                    else if (chk_platform_for_wave2())
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.HDRawDataFromAPP_2, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.Z370_AORUS_GAMING_7_WB)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.Circulation_Alt, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.Z270X_GAMING_K3 && (LedIdv4 == 0x029001DF || LedIdv4 == 0x02B001DF))
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.LightEffRevisedF, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.Z270X_GAMING_K3 && LedIdv4 == 0x02C001DF)
                    {
                        coll97.ClearParameter();
                        uResult = coll97.SetLedEffect(LMode_8297.RGB2Mode, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B150M_DS3H && LedIdv4 == 0x029001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.LightEffRevisedB, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B550I_AORUS_PRO_AX && LedIdv4 == 0x023001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.LightEffRevisedH, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B150_AORUS_GAMING_7 && LedIdv4 == 0x024001DF)
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.LightEffRevisedD, 0, 0, 0x9);
                    }
                    else if (DeviceName.ToLower() == "x570 aorus xtreme")
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.LightEffRevisedJ, 0, 0, 0x9);
                    }
                    else if (DeviceName.ToLower() == "z390 aorus xtreme waterforce")
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.ButtonEffect_Alt, 0, 0, 0x9);
                    }
                    else if (MB_Id == MBIdentify.B550M_AORUS_PRO && LedIdv4 == 0x017001DF)
                    {
                        coll97.ClearParameter();
                        uResult = coll97.SetLedEffect(LMode_8297.RGB2Mode, 0, 0, 0x9);
                    }
                    else
                    {
                        uResult = coll97.SetLedEffect(LMode_8297.IO_RGB_Strip, 0, 0, 0x9);
                    }

                    bInAdvanced = true;
                    first = false;
                    break;
                case 503: //STOP ALL IO & RGB EFFECT
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.disable_DLED_direct_control(SEL_DSTRIP.ALL);
                    coll97.ClearParameter();
                    SpinWait.SpinUntil(() => false, 25);
                    coll97.TurnOffLed();
                    SpinWait.SpinUntil(() => false, 25);
                    // Starts the wave using the default arguments 5 and 8 on zone 0; first is
                    // false so no commit follows.
                    coll97.Start_SWaveMode1(0, arg1, arg2);

                    bInAdvanced = true;
                    first = false;
                    break;
                case 504:       //SWAVE
                    // Without an 8295 object the option does nothing and falls through to the
                    // commit step.
                    if (mcu8295 == null)
                    {
                        break;
                    }

                    // sInfo is expected as "a,b". The text before the comma becomes arg1.
                    // Example: "3,12" gives arg1 3 and arg2 12. Without a
                    // comma, the defaults 5 and 8 are used.
                    state = sInfo.IndexOf(',');
                    if (state != -1)
                    {
                        arg1 = int.Parse(sInfo.Substring(0, state));
                        arg2 = int.Parse(sInfo.Substring(state + 1));
                    }

                    // bAllWave is never changed from false, so this branch is not taken and the
                    // Wave mode below runs.
                    if (bAllWave)
                    {
                        uResult = mcu8295.SetLedEffect(LMode_8295.AllWave, -1, arg1, arg2, false);
                    }
                    else
                    {
                        uResult = mcu8295.SetLedEffect(LMode_8295.Wave, -1, arg1, arg2, false);
                    }
                    break;
                default:
                    return E_FAIL;
            }

            if (bCtrlFromUsb && first)
            {
                // Only coll97.Apply's result is returned; the ARGB 2.0 apply result is not
                // checked.
                uResult = coll97.Apply();
                coll97.ApplyArgb20Eff();
            }
            else if (bUseIT8295)
            {
                mcu8295.ApplySetting();
            }

            return SUCCEEDED(uResult);
        }

        /// <summary>
        /// Returns none until the background ParseCfgXml has matched a layout, so early callers can
        /// see 0.
        /// </summary>
        public void GetPinConfiguration(out int pinCfg)
        {
            pinCfg = iPinCfg;
        }

        /// <summary>
        /// Tells the controller which strip to calibrate by turning the strip into a division
        /// parameter, e.g. cor_type 3 with LOGO gives 6. Only the 8295 path with a live mcu8295
        /// sets rv from the device; the USB path and the no-controller path return 0.
        /// </summary>
        public int PrepareCorrection(StripLight strip)
        {
            int rv = 0;
            int para = -1;
            UInt32 uResult = 0;

            // The 8295 table is fixed; the USB path below picks one of four tables by cor_type.
            if (bUseIT8295)
            {
                switch (strip)
                {
                    case StripLight.QLED: para = 4; break;
                    case StripLight.LEFTSIDE: para = 4; break;
                    case StripLight.RIGHTSIDE: para = 7; break;
                    case StripLight.LOGO: para = 8; break;
                    default:
                        return E_FAIL;
                }

                if (mcu8295 != null)
                {
                    // All LEDs are set to black before calibration begins, on this path through
                    // the public SetAllLedColor.
                    SetAllLedColor(0x000000);
                    mcu8295.SetCalibrationDivis(para);
                    // Pin define 0 is written here and 1 in CorrectionDone, so the two calls
                    // bracket the calibration.
                    uResult = mcu8295.Set_RGBStripLight_PinDefine(0);
                    rv = SUCCEEDED(uResult);
                }
            }
            else if (bCtrlFromUsb)
            {
                // Any cor_type other than 2 to 5 is rejected, as is any strip not listed in the
                // chosen table.
                switch (cor_type)
                {
                    case 2:
                        switch (strip)
                        {
                            case StripLight.QLED: para = 4; break;
                            case StripLight.LEFTSIDE: para = 4; break;
                            case StripLight.RIGHTSIDE: para = 5; break;
                            case StripLight.LOGO: para = 5; break;
                            default:
                                return E_FAIL;
                        }
                        break;
                    case 3:
                        switch (strip)
                        {
                            case StripLight.QLED: para = 4; break;
                            case StripLight.LEFTSIDE: para = 4; break;
                            case StripLight.RIGHTSIDE: para = 5; break;
                            case StripLight.LOGO: para = 6; break;
                            default:
                                return E_FAIL;
                        }
                        break;
                    case 4:
                        switch (strip)
                        {
                            case StripLight.QLED: para = 1; break;
                            case StripLight.LEFTSIDE: para = 4; break;
                            case StripLight.RIGHTSIDE: para = 5; break;
                            case StripLight.LOGO: para = 6; break;
                            default:
                                return E_FAIL;
                        }
                        break;
                    case 5:
                        switch (strip)
                        {
                            case StripLight.QLED: para = 1; break;
                            case StripLight.LEFTSIDE: para = 4; break;
                            // Only table 5 lists LEFTSIDE2, HEADER4 and HEADER5.
                            case StripLight.LEFTSIDE2: para = 3; break;
                            case StripLight.RIGHTSIDE: para = 5; break;
                            case StripLight.LOGO: para = 6; break;
                            case StripLight.HEADER4: para = 7; break;
                            case StripLight.HEADER5: para = 8; break;
                            default:
                            return E_FAIL;
                        }
                        break;
                    default:
                        return E_FAIL;
                }

                //Turn off LED color for calibration process
                coll97.ClearParameter();
                // The LEDs are cleared and turned off before the division is chosen, as on the
                // 8295 path.
                coll97.TurnOffLed();            //not mandatory for now, but no harmful.
                coll97.SetCalibrationDivis(para);
                coll97.SetStripPinDefine(0);
            }

            return rv;
        }

        /// <summary>
        /// The three steps show red, green and blue on the prepared strip; the caller reports each
        /// with WhatColorSee before moving to the next step.
        /// </summary>
        public void CorrectionStep1()
        {
            if (!bCorr)
                return;

            if (bCtrlFromUsb)
            {
                coll97.CalibrateShowColor(Color.Red);
            }
            else
            {
                mcu8295.CalibrateShowColor(Color.Red);
            }
        }

        public void CorrectionStep2()
        {
            if (!bCorr)
                return;

            if (bCtrlFromUsb)
            {
                coll97.CalibrateShowColor(Color.Green);
            }
            else
            {
                mcu8295.CalibrateShowColor(Color.Green);
            }
        }

        public void CorrectionStep3()
        {
            if (!bCorr)
                return;

            if (bCtrlFromUsb)
            {
                coll97.CalibrateShowColor(Color.Blue);
            }
            else
            {
                mcu8295.CalibrateShowColor(Color.Blue);
            }
        }

        /// <summary>
        /// Returns 1 when correction ran and 0 when bCorr is off, unlike the 0/E_FAIL convention of
        /// the other methods.
        /// </summary>
        public int CorrectionDone()
        {
            int rv = 1;

            if (!bCorr)
                return 0;

            if (bUseIT8295)
            {
                // Pin define 1 restores the state PrepareCorrection changed with 0.
                mcu8295.Set_RGBStripLight_PinDefine(1);
            }
            else if (bUseIT8297 || bUseIT5702 || bUseIT5711)
            {
                //Close fix color and disable calibration bit
                coll97.SetStripPinDefine(1);
                // Parameters are cleared and calibration is then marked done, with 20 ms pauses so
                // each command finishes before the next.
                coll97.ClearParameter(0, 0);
                SpinWait.SpinUntil(() => false, 20);
                coll97.Calibrate_Done();                
                SpinWait.SpinUntil(() => false, 20);
            }

            return rv;
        }

        /// <summary>
        /// Records which colour the user saw for a step; both arguments must be 1 to 3, e.g. step 2
        /// and color_see 1. The controller call's result is not used, so valid input always returns
        /// 0.
        /// </summary>
        public int WhatColorSee(int step, int color_see)
        {
            int rv = 0;

            if (!bCorr)
                return E_FAIL;

            if (step < 1 || step > 3 || color_see < 1 || color_see > 3)
                return E_FAIL;

            if (bCtrlFromUsb)
            {
                coll97.GetCalibrationValue(step, color_see);
            }
            else
            {
                mcu8295.GetCalibrationValue(step, color_see);
            }

            return rv;
        }

        /// <summary>
        /// Only the 8295 path supports this; on every other path uResult stays
        /// ERROR_INVALID_OPERATION and the call returns E_FAIL.
        /// </summary>
        public int WhiteLightSwitch(bool bOn)
        {
            UInt32 uResult = ERROR_INVALID_OPERATION;

            if (bUseIT8295)
            {
                uResult = mcu8295.SwitchWhiteLight(4, bOn);   //para=3 Left Side, para=4 Q-LED, para=5 All two strips.
            }

            return SUCCEEDED(uResult);
        }

        #region "IStripLight Interface"
        /// <summary>
        /// Returns 0 when at least one supported strip bit is set in select_strip and E_FAIL
        /// otherwise; the strip is turned off before any init, even when no bit matches.
        /// </summary>
        public int InitStrip(int select_strip, int led_count)
        {
            int rv = E_FAIL;

            if (coll97.McuCount < 1)
                return E_FAIL;

            bInAdvanced = true;
            coll97.lstM97[0].TurnOff_DStrip(select_strip);

            // select_strip is a bit mask checked against the low four bits of each StripLight
            // value.
            if ((select_strip & ((int)RGBFI.StripLight.QLED & 0x0F)) != 0)
            {
                coll97.lstM97[0].init_dstrip_direct_control(select_strip, led_count);
                rv = 0;
            }

            // The left side strip is set up only on BX chips; on other chip versions that bit
            // alone leaves rv at E_FAIL.
            if ((select_strip & ((int)RGBFI.StripLight.LEFTSIDE & 0x0F)) != 0
                && coll97.lstM97[0].chip_ver == MCU_8297.ChipVer.BX)
            {
                coll97.lstM97[0].init_dstrip_direct_control(select_strip, led_count);
                rv = 0;
            }

            return rv;
        }

        /// <summary>
        /// Fills a six-entry array with the colour order of strip 0 and strip 1; the array must
        /// already have length 6, and entries 3 to 5 become -1 when the first MCU is not a BX chip.
        /// </summary>
        public int GetRGBSequence(ref int[] rgbSeq)
        {
            int rv = 0;

            if (coll97.McuCount > 0)
            {
                if (rgbSeq.Length != 6)
                    return E_FAIL;

                rgbSeq[0] = coll97.lstM97[0].Cal_For_DStrip0.R;
                rgbSeq[1] = coll97.lstM97[0].Cal_For_DStrip0.G;
                rgbSeq[2] = coll97.lstM97[0].Cal_For_DStrip0.B;
                if (coll97.lstM97[0].chip_ver == MCU_8297.ChipVer.BX)
                {
                    rgbSeq[3] = coll97.lstM97[0].Cal_For_DStrip1.R;
                    rgbSeq[4] = coll97.lstM97[0].Cal_For_DStrip1.G;
                    rgbSeq[5] = coll97.lstM97[0].Cal_For_DStrip1.B;
                }
                else
                {
                    rgbSeq[3] = rgbSeq[4] = rgbSeq[5] = -1;
                }
            }
            else
            {
                rv = E_FAIL;
            }

            return rv;
        }

        /// <summary>
        /// Direct control always goes to the first MCU; the method returns 0 without checking that
        /// call.
        /// </summary>
        public int DirectControlStart(int select_strip)
        {
            int rv = 0;

            if (coll97.McuCount < 1)
                return E_FAIL;

            coll97.lstM97[0].dstrip_direct_control_start(select_strip);

            return rv;
        }

        /// <summary>
        /// Sends a raw pattern buffer to the first MCU; with no MCU the call is silently skipped.
        /// </summary>
        public void UpdatePattern(int select_strip, byte[] buf)
        {
            if (coll97.McuCount < 1)
                return;

            coll97.lstM97[0].update_ddc_buffer(select_strip, buf);
        }

        public int Gen2StripSupported()
        {
            return SupportGen2ARGB();
        }
        #endregion //End of "IStripLight Interface"

        #region "IDStripLight Interface"
        /// <summary>
        /// Reports the first MCU's Gen2 detection result, or 0 when no MCU is connected.
        /// </summary>
        public int SupportGen2ARGB()
        {
            int rv = 0;
            if (coll97.McuCount > 0)
            {
                rv = coll97.lstM97[0].Gen2StripDetectSupport();
            }
            return rv;
        }

        public int Gen2ARGBScanComplete()
        {
            return GetGen2ScanState();
        }

        public int GetMbId()
        {
            return (int)MB_Id;
        }

        public int GetMcuType()
        {
            return (int)LedCtrlBy;
        }

        public UInt32 GetLedId()
        {
            return LedIdv4;
        }

        /// <summary>
        /// Adds one MCU object to the collection for each listed device of the expected kind; an id
        /// of 0x8297 uses the constructor without LedCtrlBy and sets bUseIT8297, any other id
        /// passes LedCtrlBy and sets bUseIT5702.
        /// </summary>
        public void CheckMcuOnLine(UInt16 mcu_DevId, Connected_Devices[] lstDevs, HID_ReportByteLengt[] repLen)
        {
            bool find = false;

            foreach (Connected_Devices cdev in lstDevs)
            {
                LogFile.wrLog(string.Format("[msg_521]: cdev.device = {0}", cdev.device));
                if (cdev.device == McuOnDevice.Itegrand)
                {
                    MCU_8297 tcu;
                    if (mcu_DevId == 0x8297)
                    {
                        // repLen is indexed by the device number, so it must hold an entry for
                        // every devNum in lstDevs.
                        tcu = new MCU_8297(cdev.devNum, repLen[cdev.devNum].FeatureLength, LedIdv4,
                            MB_Id, CurrentPath1, modelName);
                        bUseIT8297 = true;
                    }
                    else
                    {
                        tcu = new MCU_8297(cdev.devNum, repLen[cdev.devNum].FeatureLength, LedIdv4,
                            MB_Id, CurrentPath1, modelName, LedCtrlBy);
                        bUseIT5702 = true;
                    }
                    coll97.Add(tcu);
                    find = true;
                }
            }

            if (find)
            {
                // DevId is forced only when at least one device matched; otherwise it keeps its
                // earlier value.
                DevId = 0x1000001; //force setting when check MCU on line.
            }
        }

        /// <summary>
        /// Serialises lstParam to JSON; any serialiser exception is logged and an empty string
        /// returned.
        /// </summary>
        public string GetLedSetting()
        {
            string rv = "";

            try
            {
                rv = Json_Fun.Get_Json_String(lstParam, typeof(List<LEDParam>));
            }
            catch (Exception e)
            {
                rv = "";
                LogFile.wrLog("[ex9244]: GetLedSetting(), " + e.Message);
            }

            return rv;
        }

        public string GetLedLayoutInfo()
        {
            string rv = "";

            try
            {
                rv = Json_Fun.Get_Json_String(lstLayout, typeof(List<LED_LAYOUT>));
            }
            catch (Exception e)
            {
                rv = "";
                LogFile.wrLog("[ex9244]: GetLedSetting(), " + e.Message);
            }

            return rv;
        }

        /// <summary>
        /// save_opt is a bit mask: 0x02 saves to the controller and 0x01 writes lstParam to the XML
        /// file; for example 3 does both, the device first.
        /// </summary>
        public void SaveSetting(int save_opt)
        {
            //USB LED Control
            if ((save_opt & 0x02) != 0)
            {
                if (bCtrlFromUsb)
                {
                    coll97.SaveSetting();
                }
                else if (bUseIT8295)
                {
                    mcu8295.SaveCurrentSetting();
                }
            }

            //SaveSettingForPanel
            if ((save_opt & 0x01) != 0)
            {
                SaveUsdata2Xml();
            }
        }

        /// <summary>
        /// Does nothing when no USB MCU is connected, so it is a no-op on the 8295 and IO paths.
        /// </summary>
        public void save_led_parameters(int _enable_)
        {
            if (coll97.lstM97.Count < 1)
                return;

            coll97.SaveLedParameters(_enable_);
        }

        /// <summary>
        /// 99 unless Initial read a current value from the power-state interface.
        /// </summary>
        public int GetPwrStateSettingVal() { return iPwrStaCurVal; }

        public string GetLedSuspOptItem()
        {
            //Get led power state setup data
            return sLedPwrStaSetupData;
        }

        /// <summary>
        /// Serialises the strip config the Gen2 scan filled; read before Gen2ARGBScanComplete
        /// returns 1 it may not reflect the scan yet.
        /// </summary>
        public string GetDStripCfg()
        {
            return Json_Fun.Get_Json_String(gen2_strip_cfg, typeof(Gen2StripCfg));
        }

        /// <summary>
        /// Only strips 0 and 1 have info; any other number returns an empty string.
        /// </summary>
        public string GetDStripPhInfo(int _strip)
        {
            string rv = "";
            switch (_strip)
            {
                case 0://Down: Strip Header0
                    rv = jsFiles.header0_info;
                    break;
                case 1://Up: Strip Header1
                    rv = jsFiles.header1_info;
                    break;
            }

            return rv;
        }
        #endregion //End of "IDStripLight Interface"

        /// <summary>
        /// Get prevent Gen2 ARGB Scan LED
        /// </summary>
        public int GetGen2ScanState()
        {
            return iGen2ScanDone;
        }

        /// <summary>
        /// One mono_line entry from rgbcfg.xml: board id, LED id and the case number that becomes
        /// iSpecial when both ids match.
        /// </summary>
        private struct SpecialCaseInfo
        {
            public int stMBid;
            public int stLid;
            public int case_no;

            public SpecialCaseInfo(int _mbid_, int _stlid_, int _no_)
            {
                this.stMBid = _mbid_;
                this.stLid = _stlid_;
                this.case_no = _no_;
            }
        }
        /// <summary>
        /// Initial Function
        /// </summary>
        /// <returns>Foundation is true</returns>
        private bool Initial()
        {
            bool rv = true;
            int reg = 0;
            byte[] stmp = new byte[32];
            StringBuilder stBuilder = new StringBuilder(512);
            LogFile.wrLog("[msg_1001]: Initial_1() is called");

            // A failed interface init is only logged; the calls below still run.
            uSMBCtrlInitSucc = (uResult)InvkSMBCtrl.uInitialed;
            if (uSMBCtrlInitSucc == (uResult)ERROR_INVALID_OPERATION)
            {
                LogFile.wrLog("[err_001]: SMBCtrl.dll initial fail.");
            }

            //SMBCtrl support LED control setting ?
            if (0 == InvkSMBCtrl.ChkEzSetupSupport())
            {
                //Get the size of LED power state setup data
                reg = InvkSMBCtrl.GetLedPwrSteSetupDataLength();
                // The length query returns -1 or 0 when no setup data exists; only otherwise are
                // the data and current value read.
                if ((reg != -1) && (reg != 0))
                {
                    //Get led power state setup data
                    InvkSMBCtrl.GetLedPwrStateSetupData(stBuilder, 512);
                    // The setup data is read into a 512-character builder, so longer data does not
                    // fit.
                    sLedPwrStaSetupData = stBuilder.ToString();
                    //Get current value
                    int get_cur_val = InvkSMBCtrl.GetLedPwrStateCurrentValue();
                    if (get_cur_val != -1)
                        iPwrStaCurVal = get_cur_val;
                }

                //update setting to rgbcfg.xml
                SetXmlAttrVal("html/mb_led_susp_sta", "bval", iPwrStaCurVal.ToString());
                // Both attributes get the same value, which is still 99 when no current value was
                // read.
                SetXmlAttrVal("html/mb_led_susp_sta", "cval", iPwrStaCurVal.ToString());
            }

            MB_Platform = (PLATFORM)InvkSMBCtrl.sPlatform;
            MB_Id = (MBIdentify)InvkSMBCtrl.GetMBId();
            InvkSMBCtrl.GetModelName(stmp);
            // The 32-byte buffer is decoded with the system code page, trailing NULs are cut and
            // the name lower-cased; an all-blank result becomes "Unknown".
            modelName = Encoding.Default.GetString(stmp).TrimEnd('\0').ToLower();
            if (string.IsNullOrEmpty(modelName) || string.IsNullOrWhiteSpace(modelName))
            {
                DeviceName = "Unknown";
            }
            else
            {
                DeviceName = modelName;
            }

            if (MB_Id != MBIdentify.Unknown)
            {
                LedIdv3 = InvkSMBCtrl.GetSIVId();
                LedIdv4 = InvkSMBCtrl.GetLEDId();
                LogFile.wrLog(string.Format("[msg_9136]: LED ID v3 is 0x{0:X8}, v4 is 0x{1:X8}", LedIdv3, LedIdv4));
                // Keeps the top four bits of LedIdv3.
                siv_Pid = LedIdv3 >> 28;

                // A nonzero result means LedFuncSupported found a controller for this board and
                // LED id; it also sets bCtrlFromUsb and the mode flags.
                if (LedFuncSupported() != 0)
                {
                    //Get GPIO/Channel vertical and horizontal info
                    if (!GetLayoutInfo())
                    {
                        LogFile.wrLog("[err_002]: GetLayoutInfo() return false");
                    }

                    //Get LED information from user setting.
                    ParseUsdata2Xml();
                    if (bCtrlFromUsb)
                    {
                        LEDTiming.LoadSpeedValFromXml("IT8297");
                        //Select MCU
                        if (LedCtrlBy == LED_CTRL_BY.IT5711)
                        {
                            bUseIT5711 = true;
                            LogFile.wrLog("[msg_001]: Identify LED control by IT5711 from LED Id.");
                        }
                        else if (LedCtrlBy == LED_CTRL_BY.IT5701 || LedCtrlBy == LED_CTRL_BY.IT5702)
                        {
                            bUseIT5702 = true;
                            LogFile.wrLog("[msg_002]: Identify LED control by IT570x from LED Id.");
                        }
                        else
                        {
                            bUseIT8297 = true;
                            LogFile.wrLog("[msg_001]: Identify LED control by IT8297 from LED Id.");
                        }

                        coll97.mCurrentPath = CurrentPath1;
                        // The layout is copied before connecting so each MCU can use it, and again
                        // below once MCUs exist.
                        coll97.CopyLayoutInfo(lstLayout);
                        // Tries up to three times; with no matching device the whole init fails
                        // here.
                        ConnectMCU();
                        if (coll97.McuCount < 1)
                        {
                            LogFile.wrLog("[err_004]: Can't found MCU on motherboard.");
                            return false;
                        }

                        // Read before ParseCfgXml starts, because that task maps pin flags
                        // differently when Gen2 is supported.
                        bSuppGen2Strip = coll97.lstM97[0].Gen2StripDetectSupport() == 1 ? true : false;
                        if (lstLayout.Count > 0)
                        {
                            //for special case
                            coll97.CopyLayoutInfo(lstLayout);
                        }

                        // Runs in the background, so iSpecial and iPinCfg may still be unset when
                        // Initial returns.
                        Task.Factory.StartNew(ParseCfgXml);

                        //20150831
                        if (coll97.McuCount > 1)
                        {
                            //CrossImport
                            coll97.Reorganize();
                        }

                        //20160108: need to do for MCU setting
                        if (bSuppGen2Strip)
                        {
                            // The strip scan also runs in the background. iGen2ScanDone only turns
                            // 1 after the scan, the config copy and the parameter save have all
                            // finished. When bSuppGen2Strip is false this task never starts and
                            // iGen2ScanDone is set right away.
                            Task.Factory.StartNew(() =>
                            {
                                ChkGen2ARGBCfg();
                                coll97.UpdateGen2StripCfg(ref gen2_strip_cfg);
                                coll97.SaveLedParameters();
                                iGen2ScanDone = 1;
                            });
                        }
                        else
                        {
                            iGen2ScanDone = 1;
                            coll97.SaveLedParameters();
                        }

                        //Get Feature info
                        if (coll97.lstM97[0].uFwVer != 0)
                        {
                            McuFwVer = coll97.lstM97[0].uFwVer;
                            //Record data to system register
                            SetRegVal("MCUFwVer", (int)McuFwVer);
                        }

                        DevId = 0x1000001;
                    }
                    else
                    {
                        //Create MCU_8295
                        if (LedCtrlBy == LED_CTRL_BY.IT8295)
                        {
                            //IT8295 == MCU_8295
                            mcu8295 = new MCU_8295(LedIdv4, it8295_max_divs, MB_Id, CurrentPath1);
                            mcu8295.CopyLayoutInfo(lstLayout);
                            LEDTiming.LoadSpeedValFromXml("IT8295");
                            DevId = 0x1000001;
                            bUseIT8295 = true;
                            return true;
                        }
                        //Via IOLight
                        else if (LedCtrlBy == LED_CTRL_BY.IT86xx)
                        {
                            ShareMethods.CopyLayoutInfo(lstLayout);
                            try
                            {
                                // Type.GetType returns null when the assembly or type cannot be
                                // found, and Activator then throws, so a missing component ends up
                                // in the catch and init fails.
                                Type typeClass = Type.GetType("LedIoControl.LedControl, LedIoControl");
                                object[] constrParams = new object[] { LedIdv3, LedIdv4 };
                                assLedIoControl = Activator.CreateInstance(typeClass, constrParams);
                            }
                            catch (Exception ex)
                            {
                                LogFile.wrLog("[ex524]: Initial(), Load IOLight.dll fail, " + ex.Message);
                                return false;
                            }


                            // Any other non-USB controller kind reaches the end of Initial with
                            // DevId still 0 and returns true.
                            DevId = 0x1000003;
                            return true;
                        }
                    }
                }
                else
                {
                    //Just to get HID MCU devices information
                    ConnectMCU_2();
                    if (coll97.McuCount < 1)
                    {
                        LogFile.wrLog("[err_005]: Can't found MCU on motherboard.");
                        return false;
                    }

                    //20150831
                    if (coll97.McuCount > 1)
                    {
                        //CrossImport
                        coll97.Reorganize();
                    }

                    //Get Feature info
                    if (coll97.lstM97[0].uFwVer != 0)
                    {
                        McuFwVer = coll97.lstM97[0].uFwVer;
                        //Record data to system register
                        SetRegVal("MCUFwVer", (int)McuFwVer);
                    }
                    DevId = 0x1000002;
                }
            }
            else
            {
                //Just to get HID MCU devices information
                ConnectMCU_2();
                if (coll97.McuCount < 1)
                {
                    LogFile.wrLog("[err_005]: Can't found MCU on motherboard.");
                    return false;
                }
                //20150831
                if (coll97.McuCount > 1)
                {
                    //CrossImport
                    coll97.Reorganize();
                }
                //Get Feature info
                if (coll97.lstM97[0].uFwVer != 0)
                {
                    McuFwVer = coll97.lstM97[0].uFwVer;
                    //Record data to system register
                    SetRegVal("MCUFwVer", (int)McuFwVer);
                }
                DevId = 0x1000002;
            }

            return rv;
        }

        /// <summary>
        /// Function for winapi Hresult
        /// </summary>
        /// <param name="_u">_u == 0, Returns a non-negative value</param>
        /// <returns>E_FAIL</returns>
        private int SUCCEEDED(UInt32 _u) { return _u == 0 ? S_OK : E_FAIL; }

        private void ChkGen2ARGBCfg()
        {
            coll97.ScanGen2Strip();
        }

        /// <summary>
        /// Board ids for which Apply option 501 uses the app raw-data mode once no board-and-LED-id
        /// pair matched.
        /// </summary>
        private bool chk_platform_for_wave1()
        {
            switch (MB_Id)
            {
                case MBIdentify.A320M_S2H:
                case MBIdentify.Z590_AORUS_MASTER:
                case MBIdentify.Z390_AORUS_MASTER_1:
                case MBIdentify.Z370_AORUS_MASTER_1:
                case MBIdentify.B460I_AORUS_PRO_WIFI:
                case MBIdentify.Z690_AORUS_MASTER:
                case MBIdentify.H370M_DS3H:
                case MBIdentify.Z370N:
                case MBIdentify.Z390I_AORUS_PRO:
                case MBIdentify.Z390_AORUS_MASTER:
                case MBIdentify.B560_Master:
                case MBIdentify.B560M_DS3H:
                case MBIdentify.B560_AERO_G:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same list as chk_platform_for_wave1 plus two more board ids, used by Apply option 502.
        /// </summary>
        private bool chk_platform_for_wave2()
        {
            switch (MB_Id)
            {
                case MBIdentify.B450_AORUS_PRO:
                case MBIdentify.B450M_DS3H:
                case MBIdentify.A320M_S2H:
                case MBIdentify.Z590_AORUS_MASTER:
                case MBIdentify.Z390_AORUS_MASTER_1:
                case MBIdentify.Z370_AORUS_MASTER_1:
                case MBIdentify.B460I_AORUS_PRO_WIFI:
                case MBIdentify.Z690_AORUS_MASTER:
                case MBIdentify.H370M_DS3H:
                case MBIdentify.Z370N:
                case MBIdentify.Z390I_AORUS_PRO:
                case MBIdentify.Z390_AORUS_MASTER:
                case MBIdentify.B560_Master:
                case MBIdentify.B560M_DS3H:
                case MBIdentify.B560_AERO_G:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Get platform Intel/AMD
        /// </summary>
        /// <returns>Return false if Microsoft.Win32.Regsitry fail or it's other manufacture's CPU</returns>
        private UInt32 GetPlatform()
        {
            UInt32 rv = 0;
            RegistryKey regKey = Registry.LocalMachine;
            string regPath = @"HARDWARE\DESCRIPTION\System\CentralProcessor\0";

            try
            {
                regKey = regKey.OpenSubKey(regPath);
                if (regKey != null)
                {
                    string cpuName = (string)regKey.GetValue("ProcessorNameString", "");
                    if (!string.IsNullOrEmpty(cpuName))
                    {
                        if (cpuName.ToLower().Contains("intel"))
                        {
                            MB_Platform = PLATFORM.INTEL;
                        }
                        else if (cpuName.ToLower().Contains("amd"))
                        {
                            MB_Platform = PLATFORM.AMD;
                        }
                    }
                    else
                    {
                        rv = ERROR_INVALID_OPERATION;
                    }
                }
                else
                {
                    rv = ERROR_INVALID_OPERATION;
                }
            }
            catch (Exception e)
            {
                rv = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex391]: GetPlatform(), " + e.Message);
            }
            finally
            {
                // The key is closed on every path; when OpenSubKey returned null, regKey is null
                // and nothing needs closing.
                if (regKey != null)
                    regKey.Close();
            }

            return rv;
        }

        /// <summary>
        /// Try to get value from SMBCtrl.dll
        /// </summary>
        /// <returns>true if succeed, false if fail.</returns>
        private bool InitSMBCtrl()
        {
            return false;
        }

        /// <summary>
        /// True only when LED functions exist and LedIdv4 has at least one bit of bitmask set; the
        /// unsigned &lt;= 0 test is the same as == 0.
        /// </summary>
        private bool ModeSupport(UInt32 bitmask)
        {
            if (LedFuncType == 0)
            {
                return false;
            }

            if ((LedIdv4 & bitmask) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the correct parameters from ledid and mbid
        /// </summary>
        /// <returns>return 0 if fail, return 1 if succeed.</returns>
        private UInt32 LedFuncSupported()
        {
            // The shift leaves the top five bits, so uChipId ranges over 0 to 31.
            uChipId = LedIdv4 >> 27;    //IC Type
            // Four bits starting at bit 20, so LedFuncType ranges over 0 to 15.
            LedFuncType = (LedIdv4 >> 20) & 0x0F;

            switch (MB_Id)
            {
                case MBIdentify.B460I_AORUS_PRO_WIFI:
                    if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5711;
                    }
                    break;
                case MBIdentify.B560_Master:
                case MBIdentify.B560M_AORUS_Pro:
                case MBIdentify.B560M_DS3H:
                case MBIdentify.B560_AERO_G:
                    if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5711;
                    }
                    break;
                case MBIdentify.B460M_DS3H:
                    if (uChipId == 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                        break;
                    }
                    LedCtrlBy = LED_CTRL_BY.IT8297;
                    break;
                case MBIdentify.H170_HD3:
                    LedCtrlBy = LED_CTRL_BY.IT8297;
                    break;
                case MBIdentify.Z390_AORUS_XTREME:
                    // Types 4 to 6 and 11 take the 8295 path; any other value, even 0, selects
                    // PCH_IO.
                    if (LedFuncType == 11 || (LedFuncType > 3 && LedFuncType < 7))
                    {
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    }
                    else
                    {
                        LedCtrlBy = LED_CTRL_BY.PCH_IO;
                    }
                    break;
                case MBIdentify.B75M_D3H:
                case MBIdentify.H81M_S1:
                    if (LedFuncType > 3)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    }
                    else
                    {
                        LedCtrlBy = LED_CTRL_BY.PCH_IO;
                    }
                    break;
                case MBIdentify.H97M_D3H:
                    if (uChipId == 3)
                    {
                        if (LedFuncType > 0)
                        {
                            LedCtrlBy = LED_CTRL_BY.IT8297;
                        }
                    }
                    else if (LedFuncType > 4)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    }
                    break;
                case MBIdentify.B85M_DS3H:
                    if (uChipId == 0)
                    {
                        //IT8295
                        if (LedFuncType > 6)
                        {
                            LedCtrlBy = LED_CTRL_BY.IT8297;
                        }
                    }
                    else if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT8297BX;
                    }
                    break;
                case MBIdentify.B150_AORUS_GAMING_7:
                    if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT8297BX;
                    }
                    break;
                case MBIdentify.B150M_DS3H:
                case MBIdentify.Z170X_GAMING_5:
                    if (LedFuncType > 3)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    }
                    break;
                case MBIdentify.Z170X_GAMING_K7:
                    if (LedFuncType > 5)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    }
                    break;
                case MBIdentify.Z270X_GAMING_8:
                case MBIdentify.Z270X_GAMING_K3:
                case MBIdentify.Z270X_GAMING_K4:
                case MBIdentify.Z270X_GAMING_K5:
                    if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    }
                    break;
                case MBIdentify.B250_HD3:
                    if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT86xx;
                    }
                    break;
                case MBIdentify.Z590_AORUS_MASTER:
                    if (LedFuncType > 13)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT86xx;
                    }
                    else if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5701;
                    }
                    break;
                case MBIdentify.B450_AORUS_PRO:
                case MBIdentify.B450M_DS3H:
                case MBIdentify.A320M_S2H:
                case MBIdentify.Z390_AORUS_MASTER_1:
                case MBIdentify.Z370_AORUS_MASTER_1:
                case MBIdentify.Z370_EXTREME_EDGE:
                case MBIdentify.H370M_DS3H:
                case MBIdentify.Z370N:
                case MBIdentify.Z390I_AORUS_PRO:
                case MBIdentify.Z390_AORUS_MASTER:
                case MBIdentify.H370M_H:
                    if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5701;
                    }
                    break;
                case MBIdentify.Z370_AORUS_ULTRA_GAMING_WB:
                    if (LedFuncType > 2)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5701;
                    }
                    break;
                case MBIdentify.B85M_HD3:
                    if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    }
                    break;
                case MBIdentify.Z97N_WIFI:
                    if (LedFuncType > 6)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    }
                    break;
                case MBIdentify.Z97X_SOC:
                    if (uChipId == 1 && LedFuncType > 6)
                    {
                        //IT8295
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    }
                    else if (uChipId == 2 && LedFuncType > 0)
                    {
                        //IT8297
                        LedCtrlBy = LED_CTRL_BY.IT8297;
                    }
                    else if (uChipId == 3 && LedFuncType > 0)
                    {
                        //IT8297
                        LedCtrlBy = LED_CTRL_BY.IT8297BX;
                    }
                    break;
                case MBIdentify.B550M_AORUS_PRO:
                    if (LedFuncType > 0 && LedFuncType < 11)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT8297BX;
                    }
                    break;
                case MBIdentify.B550I_AORUS_PRO_AX:
                    if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT8297BX;
                    }
                    break;
                case MBIdentify.H410M_H:
                    if (LedFuncType > 1)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    }
                    break;
                case MBIdentify.H110M_AORUS_M:
                    if (LedFuncType > 3)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    }
                    break;
                case MBIdentify.Z370_AORUS_GAMING_7_WB:
                    if (LedFuncType > 0)
                    {
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    }
                    break;
                // This board id leaves LedCtrlBy Unknown, so it is treated as having no LED
                // function and goes through the probe-only path in Initial.
                case MBIdentify.Z690_AORUS_MASTER:
                    break;
                default:
                    LogFile.wrLog("[err_026]: LedFuncSupported(), LedCtrlBy == LED_CTRL_BY.Unknown.");
                    break;
            }

            if (LedCtrlBy == LED_CTRL_BY.Unknown)
            {
                return 0;
            }
            else if (LedCtrlBy > LED_CTRL_BY.IT8295)
            {
                bCtrlFromUsb = true;
            }

            //set function support flag
            bBreathSupport = ModeSupport(0x001);
            bBeatSupport = ModeSupport(0x002);
            bAutoSupport = ModeSupport(0x004);
            bFlashSupport = ModeSupport(0x008);
            bRandomSupport = ModeSupport(0x010);
            bWaveSupport = ModeSupport(0x020);
            bDFlashSupport = ModeSupport(0x040);
            bWave1Support = ModeSupport(0x080);
            bWave2Support = ModeSupport(0x100);
            return 1;   //LED function supported
        }

        /// <summary>
        /// Get GPIO/Channel vertical and horizontal info
        /// </summary>
        /// <returns>return false if fail, return true if succeed.</returns>
        private bool GetLayoutInfo()
        {
            bool rv = false;
            XmlReaderSettings st = new XmlReaderSettings();
            XmlDocument doc = new XmlDocument();
            string xmlPath = @"RgbMotherboard.xmlFiles.divsmap.xml";

            if (lstLayout.Count > 0)
            {
                // Cleared first so a repeated call does not append to the previous layout.
                lstLayout.Clear();
            }

            try
            {
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                Stream xmlStrm = myAssembly.GetManifestResourceStream(xmlPath);
                StreamReader tStmReader = new StreamReader(xmlStrm);

                st.IgnoreComments = true;
                // CloseInput makes disposing the reader also close the resource stream.
                st.CloseInput = true;
                using (XmlReader rd = XmlReader.Create(tStmReader, st))
                {
                    doc.Load(rd);
                    foreach (XmlNode pNode in doc.SelectSingleNode("html").ChildNodes)
                    {
                        XmlElement xEle = (XmlElement)pNode;
                        string id = xEle.GetAttribute("id");
                        string cid = xEle.GetAttribute("cid");
                        string cor = xEle.GetAttribute("cor");
                        // Parsed for every node visited, so after a match cor_type holds that
                        // node's value; a missing "cor" attribute gives an empty string, int.Parse
                        // throws and the catch returns false.
                        cor_type = int.Parse(cor);

                        if (((int)MB_Id).ToString() == id &&
                            uChipId.ToString() == cid)
                        {
                            foreach (XmlNode cNode in pNode.ChildNodes)
                            {
                                XmlElement cEle = (XmlElement)cNode;
                                string lft = cEle.GetAttribute("lft");
                                string zone = cEle.GetAttribute("zone");

                                if (lft == LedFuncType.ToString("X").ToUpper())
                                {
                                    ledZone = int.Parse(zone);
                                    // The layout is rejected before RGBs is built, so RGBs keeps
                                    // any earlier value.
                                    if (ledZone < 1)
                                        return false;

                                    RGBs = new RGBValCollection();
                                    for (int i = 0; i < ledZone; i++)
                                    {
                                        // Every zone starts as full red (0xFF, 0, 0) until
                                        // settings are applied.
                                        RGBs.Add(new RGBVal((byte)0xFF, (byte)0, (byte)0));
                                    }

                                    foreach (XmlNode dNode in cNode.ChildNodes)
                                    {
                                        int iIdx = 0;
                                        int iMapTo = 0;
                                        int iMcuIdx = 0;
                                        int iType = 0;
                                        XmlElement dEle = (XmlElement)dNode;
                                        string sIdx = dEle.GetAttribute("idx");
                                        iIdx = int.Parse(sIdx);
                                        sIdx = dEle.GetAttribute("mapto");
                                        iMapTo = int.Parse(sIdx);
                                        sIdx = dEle.GetAttribute("mcu"); ;
                                        iMcuIdx = int.Parse(sIdx);
                                        sIdx = dEle.GetAttribute("led_type");
                                        if (sIdx != "")
                                        {
                                            iType = int.Parse(sIdx);
                                        }
                                        else
                                        {
                                            // A missing led_type attribute defaults to type 1.
                                            iType = 1;
                                        }

                                        LED_LAYOUT ll = new LED_LAYOUT();
                                        ll.zIdx = iIdx;
                                        ll.mapTo = iMapTo;
                                        ll.mcu_idx = iMcuIdx;
                                        ll.led_type = iType;

                                        lstLayout.Add(ll);
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogFile.wrLog("[err_229]: read divsmap.xml fail, " + e.Message);
                rv = false;
            }

            return rv;
        }

        /// <summary>
        /// Appends one LEDParam per "lights" node in usdata2.xml, or rgbcfg.xml when that is
        /// missing, until lstParam holds as many entries as RGBs. A node that fails to parse is
        /// logged and skipped, so later nodes move up one index.
        /// </summary>
        private void ParseUsdata2Xml()
        {
            string xPath = usdata2Xml;
            XmlDocument doc = new XmlDocument();

            if (!File.Exists(xPath))
            {
                if (!File.Exists(CfgXml))
                    return;

                xPath = CfgXml;
            }

            try
            {
                doc.Load(xPath);

                foreach (XmlNode pNode in doc.SelectSingleNode("html/lights").ChildNodes)
                {
                    if (lstParam.Count == RGBs.Count)
                        break;

                    try
                    {
                        XmlElement pEle = (XmlElement)pNode;
                        int idx = int.Parse(pEle.GetAttribute("idx"));
                        int mode = int.Parse(pEle.GetAttribute("mode"));
                        // Colours are hex text, e.g. "00FF0000" becomes 0xFF0000; speed and
                        // brightness are decimal.
                        int color0 = int.Parse(pEle.GetAttribute("color0"), System.Globalization.NumberStyles.HexNumber);
                        int color1 = int.Parse(pEle.GetAttribute("color1"), System.Globalization.NumberStyles.HexNumber);
                        int color2 = int.Parse(pEle.GetAttribute("color2"), System.Globalization.NumberStyles.HexNumber);
                        int sp = int.Parse(pEle.GetAttribute("sp"));
                        int bri = int.Parse(pEle.GetAttribute("bri"));

                        LEDParam led = new LEDParam();

                        //Update data
                        led.ledMode = mode;
                        led.ledColor0 = color0;
                        led.ledColor1 = color1;
                        led.ledColor2 = color2;
                        led.spLv = sp;
                        led.briLv = bri;
                        // A zone index beyond the layout leaves ledType at the LEDParam default.
                        if (idx < lstLayout.Count)
                        {
                            led.ledType = lstLayout[idx].led_type;
                        }

                        lstParam.Add(led);
                    }
                    catch (Exception e)
                    {
                        LogFile.wrLog("[ex546]: ParseUsdata2Xml(), " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex549]: ParseUsdata2Xml(), " + e.Message);
            }
        }

        /// <summary>
        /// Runs as a background task started by Initial; it sets iSpecial from the mono_line list
        /// and iPinCfg from the layout that rgbcfg.xml assigns to this board and LED id. Most
        /// per-node parse errors are logged and the node skipped.
        /// </summary>
        private void ParseCfgXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlReaderSettings st = new XmlReaderSettings();
            int iPin = 0;
            int dev_Cur = 0;
            int cnt = 0;

            // Relies on enum order: kinds up to Software have no pin layout to read.
            if (LedCtrlBy <= LED_CTRL_BY.Software)
                return;

            if (!File.Exists(CfgXml))
            {
                LogFile.wrLog("[warr_602]: ParseCfgXml(), rgbcfg.xml is not found. Path = " + CfgXml);
                return;
            }

            st.IgnoreComments = true;
            using (XmlReader rd = XmlReader.Create(CfgXml, st))
            {
                doc.Load(rd);

                foreach (XmlNode msNode in doc.SelectSingleNode("html/mono_line").ChildNodes)
                {
                    try
                    {
                        XmlElement xEle = (XmlElement)msNode;
                        int sMBId = int.Parse(xEle.GetAttribute("mbid"));
                        int sLed = int.Parse(xEle.GetAttribute("lid"), System.Globalization.NumberStyles.HexNumber);
                        int sMono = int.Parse(xEle.GetAttribute("num"));

                        lstSCInfo.Add(new SpecialCaseInfo(sMBId, sLed, sMono));
                    }
                    catch (Exception e)
                    {
                        LogFile.wrLog("[ex145]: ParseCfgXml(), " + e.Message);
                    }
                }

                foreach (SpecialCaseInfo scinfo in lstSCInfo)
                {
                    // The first matching entry wins; LedIdv4 is widened to long so ids with the
                    // top bit set still compare.
                    if ((int)MB_Id == scinfo.stMBid && (long)LedIdv4 == scinfo.stLid)
                    {
                        iSpecial = scinfo.case_no;
                        break;
                    }
                }

                XmlNodeList xNodeList = doc.SelectSingleNode("html/mb_config/mb_list").ChildNodes;
                foreach (XmlNode pNode in xNodeList)
                {
                    try
                    {
                        if (int.Parse(((XmlElement)pNode).GetAttribute("id")) == (int)MB_Id)
                        {
                            foreach (XmlNode cNode in pNode.ChildNodes)
                            {
                                try
                                {
                                    XmlElement cEle = (XmlElement)cNode;

                                    // The lid attribute is hex, and the board child whose lid
                                    // equals LedIdv4 names the layout to use.
                                    if (UInt32.Parse(cEle.GetAttribute("lid"), System.Globalization.NumberStyles.HexNumber) == LedIdv4)
                                    {
                                        string layType = cEle.GetAttribute("layout_type");

                                        foreach (XmlNode dNode in doc.SelectSingleNode("html/mb_config/layout").ChildNodes)
                                        {
                                            try
                                            {
                                                if (((XmlElement)dNode).GetAttribute("id") == layType)
                                                {
                                                    foreach (XmlElement eNode in dNode.ChildNodes)
                                                    {
                                                        try
                                                        {
                                                            string sLType = eNode.GetAttribute("ltype");
                                                            string sPinNum = eNode.GetAttribute("pin_num");
                                                            string sPhPara = eNode.GetAttribute("ph_para");

                                                            // Only ltype "3" (down headers) and "4" (rgb
                                                            // headers) entries add flags; all others are
                                                            // ignored.
                                                            switch (sLType)
                                                            {
                                                                case "3":
                                                                    if (sPinNum != "")
                                                                    {
                                                                        switch (sPinNum)
                                                                        {
                                                                            case "0":
                                                                                // With an explicit pin number each flag is ORed
                                                                                // once, so a repeated entry changes nothing.
                                                                                if ((iPin & (int)ccPIN_CFG.parallel_pin_len_down) != 0)
                                                                                    break;
                                                                                iPin |= (int)ccPIN_CFG.parallel_pin_len_down;
                                                                                break;
                                                                            case "1":
                                                                                if ((iPin & (int)ccPIN_CFG.parallel_pin_num_down) != 0)
                                                                                    break;
                                                                                iPin |= (int)ccPIN_CFG.parallel_pin_num_down;
                                                                                break;
                                                                            case "2":
                                                                                if ((iPin & (int)ccPIN_CFG.parallel_pin_len_up) != 0)
                                                                                    break;
                                                                                iPin |= (int)ccPIN_CFG.parallel_pin_len_up;
                                                                                break;
                                                                            default:
                                                                                break;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // Without a pin number the entries are taken in
                                                                        // order: the first sets len_down, the second
                                                                        // num_down, the third len_up and further ones add
                                                                        // nothing; since each adds a different bit, += acts
                                                                        // as OR.
                                                                        if (dev_Cur == 0)
                                                                        {
                                                                            iPin += (int)ccPIN_CFG.parallel_pin_len_down;
                                                                            dev_Cur += 1;
                                                                        }
                                                                        else if (dev_Cur == 1)
                                                                        {
                                                                            iPin += (int)ccPIN_CFG.parallel_pin_num_down;
                                                                            dev_Cur += 1;
                                                                        }
                                                                        else if (dev_Cur == 2)
                                                                        {
                                                                            iPin += (int)ccPIN_CFG.parallel_pin_len_up;
                                                                            dev_Cur += 1;
                                                                        }
                                                                    }
                                                                    break;
                                                                case "4":
                                                                    if (sPinNum != "")
                                                                    {
                                                                        switch (sPinNum)
                                                                        {
                                                                            case "0":
                                                                                // With Gen2 support pin 0 is a digital header; for
                                                                                // IT5701 the flag is set only when ph_para is 1 or
                                                                                // missing, else nothing is added.
                                                                                if (bSuppGen2Strip)
                                                                                {
                                                                                    if (LedCtrlBy == LED_CTRL_BY.IT5701)
                                                                                    {
                                                                                        int tmpVal = 1;
                                                                                        if (sPhPara != "")
                                                                                            tmpVal = int.Parse(sPhPara);
                                                                                        if (tmpVal != 1)
                                                                                            break;
                                                                                        iPin |= (int)ccPIN_CFG.digital_header;
                                                                                        break;
                                                                                    }
                                                                                    iPin |= (int)ccPIN_CFG.gen2_for_LPC;
                                                                                }
                                                                                else
                                                                                {
                                                                                    iPin |= (int)ccPIN_CFG.parallel_pin_len_rgb;
                                                                                }
                                                                                break;
                                                                            case "1":
                                                                                if (bSuppGen2Strip)
                                                                                {
                                                                                    iPin |= (int)ccPIN_CFG.gen2_for_ESPI;
                                                                                }
                                                                                else
                                                                                {
                                                                                    iPin |= (int)ccPIN_CFG.parallel_pin_num_rgb;
                                                                                }
                                                                                break;
                                                                            case "2":
                                                                                iPin |= (int)ccPIN_CFG.parallel_pin_num_digit;
                                                                                break;
                                                                            case "3":
                                                                                iPin |= (int)ccPIN_CFG.parallel_pin_num_pch;
                                                                                break;
                                                                            default:
                                                                                break;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // Without a pin number the first ltype "4" entry
                                                                        // sets len_rgb and the second num_rgb.
                                                                        if (cnt == 0)
                                                                        {
                                                                            iPin += (int)ccPIN_CFG.parallel_pin_len_rgb;
                                                                            cnt += 1;
                                                                        }
                                                                        else if (cnt == 1)
                                                                        {
                                                                            iPin += (int)ccPIN_CFG.parallel_pin_num_rgb;
                                                                            cnt += 1;
                                                                        }
                                                                    }
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            LogFile.wrLog("[ex476]: ParseCfgXml(), " + e.Message);
                                                        }
                                                    }

                                                    // If the down pair is not complete it is folded into
                                                    // one "_other" flag: len_down alone gives
                                                    // len_down_other and anything else gives
                                                    // cnt_down_other, even when neither bit was set.
                                                    if ((iPin & ((int)ccPIN_CFG.parallel_pin_len_down | (int)ccPIN_CFG.parallel_pin_num_down))
                                                        != ((int)ccPIN_CFG.parallel_pin_len_down | (int)ccPIN_CFG.parallel_pin_num_down))
                                                    {
                                                        if ((iPin & ((int)ccPIN_CFG.parallel_pin_len_down)) != 0)
                                                        {
                                                            iPin &= ~((int)ccPIN_CFG.parallel_pin_len_down | (int)ccPIN_CFG.parallel_pin_num_down);
                                                            iPin |= (int)ccPIN_CFG.parallel_pin_len_down_other;
                                                        }
                                                        else
                                                        {
                                                            iPin &= ~((int)ccPIN_CFG.parallel_pin_len_down | (int)ccPIN_CFG.parallel_pin_num_down);
                                                            iPin |= (int)ccPIN_CFG.parallel_pin_cnt_down_other;
                                                        }
                                                    }

                                                    // The rgb pair is folded the same way, but only
                                                    // without Gen2 support. For example ltype 3 pins 0
                                                    // and 1 plus ltype 4 pin 0 give 0x7; len_rgb alone
                                                    // is then replaced, leaving 0x3 | 0x40000 = 0x40003.
                                                    if ((bSuppGen2Strip == false)
                                                        && ((iPin & ((int)ccPIN_CFG.parallel_pin_len_rgb | (int)ccPIN_CFG.parallel_pin_num_rgb))
                                                        != ((int)ccPIN_CFG.parallel_pin_len_rgb | (int)ccPIN_CFG.parallel_pin_num_rgb)))
                                                    {
                                                        if ((iPin & ((int)ccPIN_CFG.parallel_pin_len_rgb)) != 0)
                                                        {
                                                            iPin &= ~((int)ccPIN_CFG.parallel_pin_len_rgb | (int)ccPIN_CFG.parallel_pin_num_rgb);
                                                            iPin |= (int)ccPIN_CFG.parallel_pin_len_rgb_other;
                                                        }
                                                        else
                                                        {
                                                            iPin &= ~((int)ccPIN_CFG.parallel_pin_len_rgb | (int)ccPIN_CFG.parallel_pin_num_rgb);
                                                            iPin |= (int)ccPIN_CFG.parallel_pin_cnt_rgb_other;
                                                        }
                                                    }

                                                    iPinCfg = iPin;

                                                    // Only the first layout with the matching id is
                                                    // used.
                                                    return;
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                LogFile.wrLog("[ex477]: ParseCfgXml(), " + e.Message);
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    LogFile.wrLog("[ex445]: ParseCfgXml(), " + e.Message);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogFile.wrLog("[ex146]: ParseCfgXml(), " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one attribute value into usdata2.xml, or rgbcfg.xml when that is missing; a
        /// missing node or attribute throws inside the try, is logged, and leaves the file unsaved.
        /// </summary>
        private void SetXmlAttrVal(string sNode, string AttrName, string sVal)
        {
            XmlDocument doc = new XmlDocument();
            string usefile = "";

            if (File.Exists(usdata2Xml))
            {
                //Prority for usdata2.xml
                usefile = usdata2Xml;
            }
            else
            {
                usefile = CfgXml;        //rgbcfg.xml
            }

            if (!File.Exists(usefile))
                return;

            try
            {
                doc.Load(usefile);
                doc.SelectSingleNode(sNode).Attributes[AttrName].Value = sVal;
                doc.Save(usefile);
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex579]: SetXmlAttrVal(), " + e.Message);
            }
        }

        /// <summary>
        /// Writes lstParam back into the "lights" nodes in order, the reverse of ParseUsdata2Xml;
        /// writing stops at whichever runs out first, nodes or parameters.
        /// </summary>
        private void SaveUsdata2Xml()
        {
            string xPath = usdata2Xml;
            XmlDocument doc = new XmlDocument();
            int i = 0;

            if (!File.Exists(usdata2Xml))
            {
                if (!File.Exists(CfgXml))
                    return;

                xPath = CfgXml;
            }

            try
            {
                doc.Load(xPath);

                foreach (XmlNode pNode in doc.SelectSingleNode("html/lights").ChildNodes)
                {
                    if (i >= lstParam.Count)
                        break;

                    int mode = lstParam[i].ledMode;

                    pNode.Attributes["mode"].Value = mode.ToString();
                    // Colours are written as eight uppercase hex digits, e.g. 0xFF0000 becomes
                    // "00FF0000", the form ParseUsdata2Xml reads back.
                    pNode.Attributes["color0"].Value = lstParam[i].ledColor0.ToString("X8");
                    // Only mode 0x32 (50) writes color1 and color2; other modes keep the values
                    // already in the file.
                    if (mode == 0x32)
                    {
                        pNode.Attributes["color1"].Value = lstParam[i].ledColor1.ToString("X8");
                        pNode.Attributes["color2"].Value = lstParam[i].ledColor2.ToString("X8");
                    }
                    pNode.Attributes["sp"].Value = lstParam[i].spLv.ToString();
                    pNode.Attributes["bri"].Value = lstParam[i].briLv.ToString();

                    i += 1;
                }

                doc.Save(xPath);
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex5789]: SaveUsdata2Xml(), " + e.Message);
            }
        }

        /// <summary>
        /// Get MCUFwVer, iSwitchDone... value
        /// </summary>
        /// <param name="ValName">System register value name</param>
        /// <param name="obj">Return value</param>
        /// <returns>return HRESULT</returns>
        private UInt32 GetRegVal(string ValName, ref object obj)
        {
            UInt32 rv = 0;
            RegistryKey regKey = Registry.LocalMachine;
            string regPath = @"SOFTWARE\NORRANO\AppCenter\ApInfo\RGBFusion";

            try
            {
                // The key is opened writable so IsFirstRun can be reset; an exception there, such
                // as lacking write access, is caught and the method returns
                // ERROR_INVALID_OPERATION.
                regKey = regKey.OpenSubKey(regPath, true);
                if (regKey != null)
                {
                    obj = regKey.GetValue(ValName, 0);
                    // The cast to int throws when the stored value is not an integer, and the
                    // catch then returns 0 and an error.
                    if (ValName == "IsFirstRun" && (int)obj == 1)
                    {
                        regKey.SetValue("IsFirstRun", 0);
                    }
                }
                else
                {
                    obj = 0;
                    rv = ERROR_INVALID_OPERATION;
                }
            }
            catch (Exception e)
            {
                obj = 0;
                rv = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex337]: GetRegVal(), " + e.Message);
            }
            finally
            {
                if (regKey != null)
                    regKey.Close();
            }

            return rv;
        }

        /// <summary>
        /// Set MCU FwVer, iSwitchDone or others setting
        /// </summary>
        /// <param name="ValName">RGBFusion key name</param>
        /// <param name="regVal">assigned value</param>
        /// <returns>return HRESULT</returns>
        private UInt32 SetRegVal(string ValName, int regVal)
        {
            UInt32 rv = 0;
            RegistryKey regKey = Registry.LocalMachine;
            string regPath = @"SOFTWARE\NORRANO\AppCenter\ApInfo\RGBFusion";

            try
            {
                regKey = regKey.OpenSubKey(regPath, true);
                if (regKey != null)
                {
                    regKey.SetValue(ValName, regVal);
                }
                else
                {
                    rv = ERROR_INVALID_OPERATION;
                }
            }
            catch (Exception e)
            {
                rv = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex438]: SetRegVal(), " + e.Message);
            }
            finally
            {
                if (regKey != null)
                    regKey.Close();
            }

            return rv;
        }

        /// <summary>
        /// Connect HID mcu device
        /// </summary>
        /// <param name="vid">Vendor Id</param>
        /// <param name="pid">Product Id</param>
        /// <param name="devUp">device_Usage_Page</param>
        /// <param name="report_id">Report Id</param>
        /// <returns>device count</returns>
        private int connect_to_mcu(UInt16 vid, UInt16 pid, UInt16 devUp, UInt16 report_id)
        {
            int rv = 0;

            rv = InvkGHidApi.ConnectDevice(vid, pid, devUp, report_id, MyReportLength);
            if (rv > 0)
            {
                cdevlist = new Connected_Devices[rv];
                InvkGHidApi.GetConnectedList(vid, pid, cdevlist);
                for (int i = 0; i < rv; i++)
                {
                    LogFile.wrLog(string.Format("[msg_183]: Device:{0}, FeatureLength = {1}, InputReportByteLength = {2}, OutputReportByteLength = {3}",
                        i, MyReportLength[i].FeatureLength,
                        MyReportLength[i].InputReportLength,
                        MyReportLength[i].OutputReportLength));
                }
            }

            return rv;
        }

        /// <summary>
        /// Try to connect to MCU data with ctrlXXX() function. (XXX means type.)
        /// </summary>
        private void ConnectMCU()
        {
            for (int n = 0; n < 3; n++)
            {
                switch (LedCtrlBy)
                {
                    case LED_CTRL_BY.IT5711:
                        DevsCount = connect_to_mcu(0x048D, 0x5711, 0xFF89, 0xCC);
                        break;
                    case LED_CTRL_BY.IT5701:
                    case LED_CTRL_BY.IT5702:
                        DevsCount = connect_to_mcu(0x048D, 0x5702, 0xFF89, 0xCC);
                        break;
                    case LED_CTRL_BY.IT8297:
                    case LED_CTRL_BY.IT8297BX:
                        DevsCount = connect_to_mcu(0x048D, 0x8297, 0xFF89, 0xCC);
                        break;
                }

                // DevsCount keeps its last value, so when a later attempt makes no connect call an
                // earlier count can send the loop through cdevlist again.
                if (DevsCount >= 1)
                {
                    coll97.mCurrentPath = CurrentPath1;
                    foreach (Connected_Devices cdev in cdevlist)
                    {
                        LogFile.wrLog(string.Format("[msg_526]: cdev.device = {0}", cdev.device));
                        if (cdev.device == McuOnDevice.Itegrand)
                        {
                            MCU_8297 tcu;
                            // The IT8297 flag picks the constructor without LedCtrlBy, as in
                            // CheckMcuOnLine.
                            if (bUseIT8297)
                            {
                                tcu = new MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4,
                                    MB_Id, CurrentPath1, modelName);
                            }
                            else
                            {
                                tcu = new MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4,
                                    MB_Id, CurrentPath1, modelName, LedCtrlBy);
                            }
                            coll97.Add(tcu);
                        }
                    }
                    if (coll97.McuCount > 0)
                    {
                        //Once found MCU, break "for" for exit function normally.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Try to get Feature report length only. Don't care LED control method.
        /// Order: 0x8297, 0x5702, 0x5711
        /// </summary>
        private void ConnectMCU_2()
        {
            UInt16[] arrCC = new UInt16[3] { 0x8297, 0x5702, 0x5711 };

            foreach (var ccItem in arrCC)
            {
                for (int n = 0; n < 3; n++)
                {
                    DevsCount = connect_to_mcu(0x048D, ccItem, 0xFF89, 0xCC);
                    if (DevsCount >= 1)
                    {
                        coll97.mCurrentPath = CurrentPath1;
                        foreach (Connected_Devices cdev in cdevlist)
                        {
                            LogFile.wrLog(string.Format("[msg_5211]: cdev.device = {0}", cdev.device));
                            if (cdev.device == McuOnDevice.Itegrand)
                            {
                                MCU_8297 tcu;
                                if (ccItem == 0x8297)
                                {
                                    tcu = new MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4,
                                        MB_Id, CurrentPath1, modelName);
                                }
                                else
                                {
                                    tcu = new MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4,
                                        MB_Id, CurrentPath1, modelName, LedCtrlBy);
                                }
                                coll97.Add(tcu);
                            }
                        }
                        if (coll97.McuCount > 0)
                        {
                            if (ccItem == 0x5711)
                            {
                                bUseIT5711 = true;
                                LedCtrlBy = LED_CTRL_BY.IT5711;
                            }
                            else if (ccItem == 0x5702)
                            {
                                bUseIT5702 = true;
                                LedCtrlBy = LED_CTRL_BY.IT5702;
                            }
                            else if (ccItem == 0x8297)
                            {
                                bUseIT8297 = true;
                                // A device found under this id is recorded as the BX variant.
                                LedCtrlBy = LED_CTRL_BY.IT8297BX;
                            }
                            bCtrlFromUsb = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// set LED color via IT8297/IT5711 (without IOLight.dll)
        /// </summary>
        /// <param name="rgb">value</param>
        /// <returns>0: succ, others: fail</returns>
        private UInt32 set_led_color_by_usb(UInt32 rgb)
        {
            UInt32 rv = 0;
            int iVal = (int)rgb;
            int select_strip = 0x09;

            if (iSpecial == 0)
            {
                rv = coll97.SetLedEffect(LMode_8297.Static, iVal, -1, select_strip, -1, true);
            }
            else
            {
                coll97.SetLedEffectEx(LMode_8297.Static, iVal, -1, select_strip, iSpecial);
            }

            return rv;
        }

        /// <summary>
        /// Static colour for one division index, the per-zone step of Apply option 1.
        /// </summary>
        private UInt32 set_divis_color_by_usb(int divis, UInt32 _color)
        {
            return coll97.AdvancedSetMode(divis, LMode_8297.Static, _color);
        }

        /// <summary>
        /// True only for that one board id combined with one of the three LED ids listed.
        /// </summary>
        private bool match_id(MBIdentify _mbid)
        {
            bool rv = false;

            if (_mbid == MBIdentify.A320M_S2H)
            {
                if (LedIdv4 == 0x027001DF || LedIdv4 == 0x026001DF || LedIdv4 == 0x015001DF)
                {
                    rv = true;
                }
            }

            return rv;
        }

        /// <summary>
        /// Parses JSON settings and sends each mapped zone to the IO lighting object. lstParam is
        /// indexed by layout position, so a list shorter than the layout throws; the catch then
        /// logs it and the remaining zones are skipped.
        /// </summary>
        private void SetIoLedMode(string jsStr)
        {
            try
            {
                lstParam?.Clear();
                lstParam = (List<LEDParam>)Json_Fun.From_Json_String(jsStr, typeof(List<LEDParam>));

                for (int i = 0; i < ShareMethods._lstLayout.Count; i++)
                {
                    int idx = -1;
                    int mapTo = -1;

                    ShareMethods.GetDivisionMapping(i, ref idx, ref mapTo);
                    // An idx of -1 means the layout position has no mapping, so that zone is
                    // skipped.
                    if (idx != -1)
                    {
                        int color0 = lstParam[i].ledColor0;
                        PatternType pattern = (PatternType)lstParam[i].ledMode;

                        // Patterns 0, 1 and flash go straight to the common call below; of the
                        // rest only QLED and WAVE reach it too.
                        if ((uint)pattern > 1 && pattern != PatternType.E_COLORPATTERN_FLASH)
                        {
                            switch (pattern)
                            {
                                case PatternType.E_COLORPATTERN_QLED:
                                    break;
                                case PatternType.E_COLORPATTERN_WAVE:
                                    break;
                                case PatternType.E_COLORPATTERN_LEFTSIDE://For IT8297/IT5572 LED control, the "Left Side" means "PCH strip".
                                    // The left side pattern is sent with colour 0 and skips the
                                    // common call.
                                    int stripResult = assLedIoControl.Set_IT86xx_LedMode(idx, lstParam[i].ledMode, 0);
                                    continue;
                                default:
                                    continue;
                            }
                        }

                        if (idx == 0)
                        {
                            // Division 0 is always sent as full red, whatever colour the setting
                            // holds.
                            color0 = 0xFF0000;
                        }
                        int modeResult = assLedIoControl.Set_IT86xx_LedMode(idx, lstParam[i].ledMode, color0);
                    }
                }
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex412]: SetIoLedMode(), " + e.Message);
            }
        }
    }
}
