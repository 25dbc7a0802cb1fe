/*
 * Holds the shared state of a partial motherboard RGB controller class, along with its constructor
 * and three entry points. The constructor builds the config and log paths from the executing
 * assembly's folder and falls back to the application base directory. It also points the
 * per-header Gen2 JSON files at the temp folder, then calls Initial() and keeps the result in
 * bInit. SetAllLedColor and SetZoneEffect return E_FAIL while bInit is false. SetAllLedColor sends
 * a colour down exactly one control path chosen by flags, first leaving advanced mode once through
 * bInAdvanced, while QueryInfo builds sInfo from the zone descriptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Threading;
using RgbCommon;

namespace RgbMotherboard
{
    public partial class RGB_Motherboard : RGBFI.IRGBDev, RGBFI.ICorrection, RGBFI.IDStripLight
    {
        internal const UInt32 ERROR_SUCCESS = 0x0;
        internal const UInt32 ERROR_INVALID_OPERATION = 0x10DD;
        internal const int S_OK = 0x0;
        /// <summary>
        /// unchecked is needed because 0x80004005 is above int.MaxValue, so the constant is stored
        /// as the negative int -2147467259, the usual HRESULT bit pattern.
        /// </summary>
        internal const int E_FAIL = unchecked((int)0x80004005);
        // properties.
        public uint DevId { get; private set; }
        public string DeviceName { get; private set; }
        public string sInfo { get; set; }
        public RGBFI.IRGBValCollection RGBs { get; set; }
        public MBIdentify MB_Id { get; private set; }
        public PLATFORM MB_Platform { get; private set; }

        // private members.
        private int ledZone = 0;
        private int DevsCount = 0;
        /// <summary>
        /// default 0:it8297, 1:it8295
        /// </summary>
        private int cor_type = 0;
        private int iSpecial = 0;
        private int iGen2ScanDone = 0;
        private int iPinCfg = 0;
        private int gen2_init_scan_flag = 0;
        /// <summary>
        /// it86xx calibration zone, 0 is disable 
        /// </summary>
        private int it86xx_calib_zone = 0;
        /// <summary>
        /// Each speed table has nine bytes, with values at the even indices and zeros between them;
        /// the four speed tables shown descend, while the brightness table below rises from 0x46 to
        /// 0xff.
        /// </summary>
        private byte[] it86xx_breath_sp_val = new byte[] { 0xf, 0, 0xc, 0, 0x9, 0, 0x6, 0, 0x3 };
        private byte[] it86xx_flash_sp_val = new byte[] { 0xc8, 0, 0xa0, 0, 0x82, 0, 0x64, 0, 0x46 };
        private byte[] it86xx_dwave_sp_val = new byte[] { 0x4, 0, 0x3, 0, 0x2, 0, 0x1, 0, 0x0 };
        private byte[] it86xx_colorshift_sp_val = new byte[] { 0xf0, 0, 0xc8, 0, 0xa0, 0, 0x78, 0, 0x50 };
        private byte[] it86xx_digital_sp_val = new byte[] { 0xc8, 0, 0xaa, 0, 0x8c, 0, 0x64, 0, 0x3c };
        private byte[] it86xx_bri_val = new byte[] { 0x46, 0, 0x66, 0, 0x99, 0, 0xcc, 0, 0xff };
        /// <summary>
        /// Starts at -1 rather than 0, so it differs from any non-negative count until it is set.
        /// </summary>
        private int it8295_max_divs = -1;
        private int it86xx_argb1_calib = 0;
        private int it86xx_argb2_calib = 0;
        private byte[] it86xx_calib_val = new byte[3];
        private uint LedIdv3 = 0;
        private uint LedIdv4 = 0;
        private uint LedFuncType = 0;
        private uint uChipId = 0;
        private ulong LedId64 = 0;
        private uint McuFwVer = 0;
        private bool bInit = false;
        /// <summary>
        /// for all on/off, false in default
        /// </summary>
        private bool bAllWave = false;
        /// <summary>
        /// IT8297 ltState bit11, breathing support ? true : false
        /// </summary>
        private bool bBreathSupport = false;
        /// <summary>
        /// IT8297 ltState bit13, beat lighting support ? true : false
        /// </summary>
        private bool bBeatSupport = false;
        /// <summary>
        /// IT8297 ltState bit21, bAutoSupport = true
        /// </summary>
        private bool bAutoSupport = false;
        /// <summary>
        /// IT8297 ltState bit20, bFlashSupport = true
        /// </summary>
        private bool bFlashSupport = false;
        /// <summary>
        /// IT8297 ltState bit19, Random support ? true : false
        /// </summary>
        private bool bRandomSupport = false;
        /// <summary>
        /// IT8297 ltState bit18: Wave lighting support ? true : false
        /// </summary>
        private bool bWaveSupport = false;
        /// <summary>
        /// IT8297 ltState bit12: Digital flashing support ? true : false
        /// </summary>
        private bool bDFlashSupport = false;
        private bool bWave1Support = false;
        private bool bWave2Support = false;

        private int iPwrStaCurVal = 99;

        private bool bUseIT8295 = false;
        private bool bCtrlFromUsb = false;
        private bool bSuppGen2Strip = false;
        private bool bIocSceneRunning = false;
        /// <summary>
        /// Starts true, so the first SetAllLedColor call on the USB or MixType1 path runs the
        /// stop-and-clear sequence once before writing a colour; later calls skip it after the flag
        /// is cleared.
        /// </summary>
        private bool bInAdvanced = true;
        private bool bIsLedId64 = false;
        private bool bCorr = true;

        private uResult uSMBCtrlInitSucc;
        private LED_CTRL_BY LedCtrlBy;
        private Connected_Devices[] cdevlist = null;


        private string CurrentPath1 = "";
        private string szAssemblyPath = "";
        private string CfgXml = "";
        private string usdata2Xml = "";
        private string modelName = "Unknown";
        private string sLedPwrStaSetupData = "";
        private string IOLightDll = "IOLight.dll";
        private string SysTmpPath = Path.GetTempPath();
        private RgbMotherboard.IT8295.MCU_8295 mcu8295 = null;
        private dynamic assLedIoControl = null;
        private Collection_8297 coll97 = new Collection_8297();
        private MixControl mixCtrlObj = null;
        private SceneObject IocScenObj = null;
        private List<LED_LAYOUT> lstLayout = new List<LED_LAYOUT>();
        private List<RgbZoneDesc> lstRgbZoneInfos = new List<RgbZoneDesc>();
        private List<SpecialCaseInfo> lstSCInfo = new List<SpecialCaseInfo>();
        private List<LEDParam> lstParam = new List<LEDParam>();
        private List<LEDParam> defRgbEff = new List<LEDParam>();
        /// <summary>
        /// One slot for each possible byte value, 0 through 255.
        /// </summary>
        private HID_ReportByteLengt[] MyReportLength = new HID_ReportByteLengt[256];
        private Gen2StripCfg gen2_strip_cfg = new Gen2StripCfg();
        private List<int> lstIocRunScnZones = new List<int>();
        private CancellationTokenSource cts3 = null;
        private LedId64Parser ledId64Parser = null;

        public RGB_Motherboard()
        {
            
            Assembly ass = Assembly.GetExecutingAssembly();
            //defaut szAssemblyPath obtained by Assembly.GetExecutingAssembly().Location
            szAssemblyPath = ass.Location;
            // Keeps everything up to and including the last backslash, so file names can be
            // appended directly: "C:\app\RgbMotherboard.dll" becomes "C:\app\". With no backslash,
            // k is -1 and Substring(0, 0) gives an empty string, so the paths become relative.
            var k = szAssemblyPath.LastIndexOf('\\');
            szAssemblyPath = szAssemblyPath.Substring(0, k + 1);
            LogFile.m_logfile = szAssemblyPath + "RgbMotherboard_Log.txt"; //ini log file
            LogFile.wrLog("[msg_000]: RgbMotherboard_Log.txt Path = " + LogFile.m_logfile);
            DevId = 0;
            CfgXml = szAssemblyPath + "rgbcfg.xml";
            usdata2Xml = szAssemblyPath + "usdata2.xml";
            CurrentPath1 = szAssemblyPath;
            // Prefixes the folder in place, so IOLightDll becomes szAssemblyPath + "IOLight.dll".
            IOLightDll = IOLightDll.Insert(0, CurrentPath1);

            // Five info files and five setting files, one pair for each header index 0 to 4, all
            // in the user's temp folder.
            jsFiles.ArgbG2Header0Info = SysTmpPath + @"ArgbG2Header0Info.json";
            jsFiles.ArgbG2Header1Info = SysTmpPath + @"ArgbG2Header1Info.json";
            jsFiles.ArgbG2Header2Info = SysTmpPath + @"ArgbG2Header2Info.json";
            jsFiles.ArgbG2Header3Info = SysTmpPath + @"ArgbG2Header3Info.json";
            jsFiles.ArgbG2Header4Info = SysTmpPath + @"ArgbG2Header4Info.json";

            jsFiles.ArgbG2Header0Setting = SysTmpPath + @"ArgbG2Header0Setting.json";
            jsFiles.ArgbG2Header1Setting = SysTmpPath + @"ArgbG2Header1Setting.json";
            jsFiles.ArgbG2Header2Setting = SysTmpPath + @"ArgbG2Header2Setting.json";
            jsFiles.ArgbG2Header3Setting = SysTmpPath + @"ArgbG2Header3Setting.json";
            jsFiles.ArgbG2Header4Setting = SysTmpPath + @"ArgbG2Header4Setting.json";
            // fall back to the application base directory when rgbcfg.xml is not beside the assembly
            if (!File.Exists(CfgXml)) {
                CfgXml = AppDomain.CurrentDomain.BaseDirectory + "rgbcfg.xml";
                CurrentPath1 = AppDomain.CurrentDomain.BaseDirectory;
            }

            // Checked independently of rgbcfg.xml, so the two files may resolve to different
            // folders; CurrentPath1 is not changed here.
            if (!File.Exists(usdata2Xml)) {
                usdata2Xml = AppDomain.CurrentDomain.BaseDirectory + "usdata2.xml";
            }
            
            LogFile.wrLog("[msg_4522]: rgbcfg.xml path = " + CfgXml);
            // An exception from Initial() is logged and swallowed, so construction never throws;
            // bInit then stays false and both SetAllLedColor and SetZoneEffect return E_FAIL.
            try {
                bInit = Initial();
            }
            catch (Exception ex) {
                LogFile.wrLog("[ex4952]: RGB_Motherboard() Ctor, " + ex.Message);
            }
            if (!bInit) { 
                LogFile.wrLog("***[err_1001]***: RGB_Motherboard(), Initial() return fail");
            }
            
        }


        /// <summary>
        /// Returns the value of SUCCEEDED(hr). If no branch applies, hr stays 0 and that is what
        /// gets passed on.
        /// </summary>
        public int SetAllLedColor(UInt32 rgb_val) {
            uint hr = 0;
            if (!bInit) {
                return E_FAIL;
            }
            
            // Checked first, so USB control overrides whatever LedCtrlBy holds.
            if (bCtrlFromUsb) {
                // Clears the top byte, so 0xFF112233 becomes 0x00112233.
                rgb_val &= 0x00ffffff;
                if (bInAdvanced) {
                    // switch back to Normal, turn off IOC if it's running.
                    coll97.StopScnTasks();
                    coll97.StopDigitalLedEffect();
                    coll97.StopARGB20Tasks();
                    coll97.disable_DLED_direct_control(IT8297_5702.SEL_DSTRIP.ALL);//disable for switch between normal and control from USB!
                    coll97.ClearParameter(0);
                    // The predicate is always false, so SpinUntil spins for the full 25 ms timeout
                    // and acts as a fixed delay after clearing.
                    SpinWait.SpinUntil(() => { return false; }, 25);
                    // iSpecial adds one extra reset: 1 sets zone index 3 to static, 2 sets index
                    // 0, and 3 sets zones 9 and 10 together. Each case is followed by another
                    // clear with 25 ms waits around it.
                    switch (iSpecial) {
                        case 1:
                            // zone 4
                            coll97.AdvancedSetMode2(3, LMode_8297.Static, 0, true);
                            SpinWait.SpinUntil(() => { return false; }, 25);
                            coll97.ClearParameter(0);
                            SpinWait.SpinUntil(() => { return false; }, 25);
                            break;

                        case 2:
                            // zone 1
                            coll97.AdvancedSetMode2(0, LMode_8297.Static, 0, true);
                            SpinWait.SpinUntil(() => { return false; }, 25);
                            coll97.ClearParameter(0);
                            SpinWait.SpinUntil(() => { return false; }, 25);
                            break;

                        case 3:
                            // zone 9 & 10
                            List<int> z910 = new List<int> { 9, 10 };
                            // For case 3 these zones only get all-on (0xFFFFFF) or off: any
                            // nonzero request turns them fully on, and 0 turns them off.
                            if (rgb_val != 0)
                            {
                                coll97.AdvancedSetMode3(z910, LMode_8297.Static, 0xFFFFFF, false);
                            }
                            else
                            {
                                coll97.AdvancedSetMode3(z910, LMode_8297.Static, 0, false);
                            }
                                
                            SpinWait.SpinUntil(() => { return false; }, 25);
                            coll97.ClearParameter(0);
                            SpinWait.SpinUntil(() => { return false; }, 25);
                            break;

                        default:
                            
                            break;
                    }
                    // Cleared only after the whole sequence has been issued, so later calls go
                    // straight to set_led_color_by_usb.
                    bInAdvanced = false;
                }

                hr = set_led_color_by_usb(rgb_val);

            }
            else if (LedCtrlBy == LED_CTRL_BY.MixType1) {

                // Same masking and one-time exit from advanced mode as the USB path, through
                // mixCtrlObj, but without stopping ARGB20 tasks and without any iSpecial zone
                // handling. mixCtrlObj is dereferenced here without a null check.
                rgb_val &= 0x00ffffff;
                if (bInAdvanced) {
                    mixCtrlObj.StopScnTasks();
                    mixCtrlObj.StopDigitalLedEffect();
                    mixCtrlObj.disable_DLED_direct_control(IT8297_5702.SEL_DSTRIP.ALL);
                    mixCtrlObj.ClearParameter(0);
                    SpinWait.SpinUntil(() => { return false; }, 25);
                    bInAdvanced = false;
                }

                hr = set_color(rgb_val);
            }
            else if (LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB) {
                rgb_val &= 0x00ffffff;
                // The controller is called through dynamic binding, so a missing method or an
                // argument mismatch is only found at run time. Its return value is passed on
                // through hr.
                int ret = assLedIoControl.Set_IT86xx_LedMode_ARGB_PWM_SYNC(1, 0, (int)rgb_val);
                // unchecked keeps the bit pattern of a negative return, so -2147467259 becomes
                // 0x80004005 in hr.
                hr = unchecked((uint)ret);
                
            }
            else if (bUseIT8295 && mcu8295 != null) {
                hr = mcu8295.SetLedEffect(IT8295.LMode_8295.Static, (int)rgb_val, 0, 9, true);
            }

            return SUCCEEDED(hr);
        }

        //sInfo: TPCNVD#PCIE/VGA/MEM/MB2#CPU#CHSNK
        public void QueryInfo(int Option) {
            // Works whether or not bInit is set. Every description is followed by '#', so the
            // zones "A" and "B" give "A#B#", with a trailing separator.
            if (Option == 1)//only OPT_BOARD_ID
            {
                if (lstRgbZoneInfos.Count > 0) {
                    sInfo = "";
                    foreach (RgbZoneDesc s in lstRgbZoneInfos) {
                        sInfo += s.znDesc + "#";
                    }
                }
                else {
                    // An empty zone list reports "None", and any Option other than 1 reports "Not
                    // supported".
                    sInfo = "None";
                    return;
                }
            }
            else {
                sInfo = "Not supported";
            }
        }

        /// <summary>
        /// Only stores the values in lstParam and writes nothing to hardware. Valid zones run from
        /// 0 to lstParam.Count - 1.
        /// </summary>
        public int SetZoneEffect(int iZone, int iPattern, int iColor, int iBriLv, int iSpLv) {
            if (!bInit)
                return E_FAIL;
            if (lstParam.Count == 0)
                return E_FAIL;
            if (iZone < 0 || iZone >= lstParam.Count)
                return E_FAIL;

            lstParam[iZone].ledMode = iPattern;
            lstParam[iZone].ledColor0 = iColor;
            // Levels are stored zero-based: iBriLv 1 becomes 0. Pattern, colour and levels are not
            // range-checked, so a level of 0 is stored as -1.
            lstParam[iZone].briLv = iBriLv - 1;
            lstParam[iZone].spLv = iSpLv - 1;
            // Returns 0, the same value as S_OK, while each failure above returns E_FAIL.
            return 0;
        }
    }
}
