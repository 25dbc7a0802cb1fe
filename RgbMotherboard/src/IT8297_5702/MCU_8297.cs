/*
 * Sets up one controller object for an LED microcontroller reached through a device handle, with
 * state for five LED strips numbered 0 to 4. Each constructor first resolves the paths of two XML
 * files, sp.xml and usdata2.xml, and hands the usdata2.xml path to the scene object. When the
 * handle is valid, it asks the device for its info through GetMcuInfo. Only if that succeeds does
 * it load the shared speed timing tables from sp.xml through LoadSpeedValFromXml. The result of
 * that probe is kept in uConnected, which later calls such as TurnOffLed check before sending
 * anything. The two constructors differ in the control type and chip version they record and in
 * whether they create the per-strip Gen2ARGB_Object helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using RgbCommon;

namespace RgbMotherboard.IT8297_5702
{
    partial class MCU_8297 
    {
        /// <summary>
        /// Constants
        /// </summary>
        internal const uint ERROR_SUCCESS = 0x00;
        /// <summary>
        /// Status codes stored in uConnected and returned by the methods here: 0 means success, and
        /// ERROR_INVALID_OPERATION marks a device that failed the constructor's probe or a failed
        /// XML load.
        /// </summary>
        internal const uint ERROR_INVALID_OPERATION = 0x10DD;

        internal const int GROUP_LED_COUT = 32;
        internal const int MAX_OUT_LED = 17;

        /// <summary>
        /// public
        /// </summary>
        public int McuIndex { get; private set; }
        /// <summary>
        /// Starts at 0, which equals ERROR_SUCCESS. Only the constructors change it here, and only
        /// to ERROR_INVALID_OPERATION, when the handle is -1 or GetMcuInfo does not return 0x01.
        /// </summary>
        public uint uConnected { get; private set; }
        public uint uFwVer { get; private set; }
        public ulong m_LedId { get; private set; }
        public string ModelName { get; set; }
        public string ProductString { get; private set; }
        public MBIdentify MbId2 { get; private set; }
        /// <summary>
        /// The first constructor always records IT8297 with ChipVer.AX. The second constructor
        /// records the caller's value with ChipVer.BX.
        /// </summary>
        public LED_CTRL_BY LedCtrlBy { get; private set; }
        public ChipVer chip_ver { get; private set; }

        /// <summary>
        /// The getter returns the cached iMsdlSw field, which starts at -1. The setter does not
        /// write that field itself but passes the value to set_MSDLSwState.
        /// </summary>
        public int iMSDL_Switch {
            get { return iMsdlSw; }
            set
            {
                set_MSDLSwState(value);
            }
        }

        /// <summary>
        /// One calibration field per strip, numbered 0 to 4 like the other per-strip field groups
        /// below.
        /// </summary>
        public RGBCalibration Cal_For_DStrip0;
        public RGBCalibration Cal_For_DStrip1;
        public RGBCalibration Cal_For_DStrip2;
        public RGBCalibration Cal_For_DStrip3;
        public RGBCalibration Cal_For_DStrip4;

        /// <summary>
        /// to keep the DLEDStrip0~4 rander buff
        /// </summary>
        private byte[] strip0_display_buff, strip1_display_buff, strip2_display_buff, strip3_display_buff,strip4_display_buff;

        /// <summary>
        /// same as the upper
        /// </summary>
        private byte[] strip0_wave_buff, strip1_wave_buff, strip2_wave_buff, strip3_wave_buff, strip4_wave_buff;

        int STRIP0_MAX_DATA_BYTES;
        int STRIP1_MAX_DATA_BYTES;
        int STRIP2_MAX_DATA_BYTES;
        int STRIP3_MAX_DATA_BYTES;
        int STRIP4_MAX_DATA_BYTES;

        /// <summary>
        /// @Jul-05-2016 Sensor effect need 16 led strip
        /// </summary>
        int out_times;
        int led_remainder;
        int times1, iLed1; // output strip 0
        int times2, iLed2; // output strip 1
        int times3, iLed3; // output strip 2    
        int times4, iLed4; // output strip 3
        int times5, iLed5; // output strip 4
        /// <summary>
        /// @Nov.15,2017 sensor を追加します。
        /// </summary>
        int group_led_count;
        int iDirection;
        int calibr_divis;
        int strip0_speed_lv, strip1_speed_lv, strip2_speed_lv, strip3_speed_lv, strip4_speed_lv;
        int strip_ctrl_bit;

        uint STRIP0_MAX_LED_COUNT;
        uint STRIP1_MAX_LED_COUNT;
        uint STRIP2_MAX_LED_COUNT;
        uint STRIP3_MAX_LED_COUNT;
        uint STRIP4_MAX_LED_COUNT;
        bool bColorToMonoc;
        bool bSetDigitalMode_0, bSetDigitalMode_1, bSetDigitalMode_2, bSetDigitalMode_3, bSetDigitalMode_4;
        bool bSceneRunning;
        bool bSuppKeepLedSetting;
        bool bSuppMSDLSwitch;

        ushort uFeatureLength;

        IT8297_Info it8297_info;
        /// <summary>
        /// to record every input cal data
        /// </summary>
        CMD0x61_TABLE ext_strip_cal_def;
        DataFormat_8297 setting_data;

        /// <summary>
        /// Disconnect identifies the device by this pair of ids instead of by devHandle.
        /// </summary>
        ushort m_vid = 0x048D;
        ushort m_pid = 0x8297;
        ushort devUp = 0xFF89;
        byte m_reportId = 0xCC;

        byte[] setting_buf = new byte[64];
        byte[] cal_strip_default = new byte[36];
        byte[] cal_strip = new byte[36];

        /// <summary>
        /// -1 means no device. Both constructors test for it before talking to the hardware, and
        /// then mark uConnected as failed.
        /// </summary>
        int devHandle = -1;
        int sp_level = 5;
        /// <summary>
        /// Backing value for iMSDL_Switch; -1 until something assigns it.
        /// </summary>
        int iMsdlSw = -1;

        uint[] tri_color_data = new uint[3];

        bool bFirstRun = true;

        /// <summary>
        /// thread obj
        /// </summary>
        Assembly _assembly;
        CancellationTokenSource cts;

        private Thread FlashThd, DStrip0_ShowFrameThd, DStrip0_UpdateFrameThd, DStrip1_ShowFrameThd,
                    DStrip1_UpdateFrameThd, DStrip2_ShowFrameThd, DStrip2_UpdateFrameThd, 
                    DStrip3_ShowFrameThd, DStrip3_UpdateFrameThd,DStrip4_ShowFrameThd, DStrip4_UpdateFrameThd;
        private Thread SWaveMode1Thd;

        private ModeParam paramStrip0;
        private ModeParam paramStrip1;
        private ModeParam paramStrip2;
        private ModeParam paramStrip3;
        private ModeParam paramStrip4;

        /// <summary>
        /// Only the second constructor creates these, so on an instance built by the first
        /// constructor they stay unassigned.
        /// </summary>
        private Gen2ARGB_Object argb20Obj0, argb20Obj1, argb20Obj2, argb20Obj3, argb20Obj4;

        string current_path = "";

        List<int> lstRunScnZones = new List<int>();

        object lockObj3 = new object();
        object lockObj4 = new object();

        #region -- DLED strip buff tokens --
        object display_buff_token0 = new object();
        object display_buff_token1 = new object();
        object display_buff_token2 = new object();
        object display_buff_token3 = new object();
        object display_buff_token4 = new object();
        #endregion
        List<int> ValidCalDivis = new List<int>() { 1, 4, 5, 6, 7, 8, 9 };
        List<byte[]> lstDLedScene0 = new List<byte[]>();
        List<byte[]> lstDLedScene1 = new List<byte[]>();
        List<byte[]> lstDLedScene2 = new List<byte[]>();
        List<byte[]> lstDLedScene3 = new List<byte[]>();
        List<byte[]> lstDLedScene4 = new List<byte[]>();

        // 7色のレインボーメソッドを実装
        List<myColorObj> lstRainbow0 = new List<myColorObj>(7);
        /// <summary>
        /// The capacity of 7 given to each of these lists only reserves space; every list starts
        /// empty.
        /// </summary>
        List<myColorObj> lstRainbow1 = new List<myColorObj>(7);
        List<myColorObj> lstRainbow2 = new List<myColorObj>(7);
        List<myColorObj> lstRainbow3 = new List<myColorObj>(7);
        List<myColorObj> lstRainbow4 = new List<myColorObj>(7);

        // 波方式のパラメーター化
        List<myColorObj> lstTriColor = new List<myColorObj>(3);

        WaveObject DStrip0_WavObj = new WaveObject();
        WaveObject DStrip1_WavObj = new WaveObject();
        WaveObject DStrip2_WavObj = new WaveObject();
        WaveObject DStrip3_WavObj = new WaveObject();
        WaveObject DStrip4_WavObj = new WaveObject();

        /// <summary>
        /// Each DC_DLED is bound to its strip once, at field initialization, before either
        /// constructor body runs.
        /// </summary>
        DC_DLED dcStrip0 = new DC_DLED(LED_Strip.Strip_0);
        DC_DLED dcStrip1 = new DC_DLED(LED_Strip.Strip_1);
        DC_DLED dcStrip2 = new DC_DLED(LED_Strip.Strip_2);
        DC_DLED dcStrip3 = new DC_DLED(LED_Strip.Strip_3);
        DC_DLED dcStrip4 = new DC_DLED(LED_Strip.Strip_4);

        Gen2StripInfo G2Strip0_Info = new Gen2StripInfo();
        Gen2StripInfo G2Strip1_Info = new Gen2StripInfo();
        Gen2StripInfo G2Strip2_Info = new Gen2StripInfo();
        Gen2StripInfo G2Strip3_Info = new Gen2StripInfo();
        Gen2StripInfo G2Strip4_Info = new Gen2StripInfo();

         SceneObject scenObj = new SceneObject();

        /// <summary>
        /// for sensor effect & hid exception
        /// </summary>
        /// <param name="iHandle"></param>
        /// <param name="FeatrueLen"></param>
        /// <param name="uLedId"></param>
        /// <param name="_mbid"></param>
        /// <param name="cur_path"></param>
        /// <param name="model_name"></param>
        public MCU_8297(int iHandle, ushort FeatrueLen, ulong uLedId, MBIdentify _mbid, string cur_path, string model_name)
        {
            // The fields are assigned before any device I/O, so even a failed probe leaves the
            // model name, paths and ids readable.
            devHandle = iHandle;
            McuIndex = 0;

            uFeatureLength = FeatrueLen;
            uFwVer = 0;
            uConnected = 0;
            m_LedId = uLedId;
            MbId2 = _mbid;
            ModelName = model_name;
            ProductString = "";
            current_path = cur_path;
            LedCtrlBy = LED_CTRL_BY.IT8297; // Old Product..

            chip_ver = ChipVer.AX;

            // spXml2 is read by the static LoadSpeedValFromXml, so it is static and shared by all
            // instances. It is set only while still empty, so the first instance's path is used by
            // every later instance.
            if (spXml2 == "")
            {
                // The path is built by plain concatenation, so cur_path must end with a directory
                // separator for the file to be found.
                spXml2 = current_path + "sp.xml";
            }

            // Looks in cur_path first, then falls back to the application's base directory.
            cfg_xml = current_path + "usdata2.xml";
            if (!File.Exists(cfg_xml))
            { 
                cfg_xml = System.AppDomain.CurrentDomain.BaseDirectory + "usdata2.xml";
                if (!File.Exists(cfg_xml))
                {
                    // The missing file is only logged. Construction goes on, and cfg_xml keeps the
                    // base-directory path even though no file is there.
                    LogFile.wrLog("[err_6985]: Can't not found xml file, path = " + cfg_xml, false);
                }
            }

            // @Feb-18-2019
            scenObj.GetCfgXmlPath(cfg_xml);

            // GetMcuInfo is called only for a real handle. Its return value of 0x01 is the one
            // case treated as connected.
            if (devHandle != -1)
            {
                if (GetMcuInfo() == 0x01)
                {
                    // LoadSpeedValFromXml's status is discarded, so a missing or bad sp.xml does
                    // not change uConnected. The timing tables then simply keep whatever values
                    // they already held.
                    _assembly = Assembly.GetExecutingAssembly();
                    /// Load speed settings from XML file
                    LoadSpeedValFromXml();
                }
                else
                    uConnected = ERROR_INVALID_OPERATION;
            }
            else
            {
                uConnected = ERROR_INVALID_OPERATION;
            }
        }


        /// <summary>
        /// Same sequence as the first constructor, except that it stores the given control type and
        /// ChipVer.BX and creates the five per-strip Gen2ARGB_Object helpers.
        /// </summary>
        public MCU_8297(int iHandle, ushort FeatrueLen, ulong uLedId, MBIdentify _mbid, string cur_path, string model_name, LED_CTRL_BY _led_ctrl_by)
        {
            devHandle = iHandle;
            McuIndex = 0;
            
            uFeatureLength = FeatrueLen;
            uFwVer = 0;
            uConnected = 0;
            m_LedId = uLedId;
            MbId2 = _mbid;
            ModelName = model_name;
            ProductString = "";
            current_path = cur_path;

            LedCtrlBy = _led_ctrl_by; // New product, i.e.. G2ARGB..
            chip_ver = ChipVer.BX;

            // The helpers are created before the handle check, so they exist even when the handle
            // is -1. They receive the handle only when it is valid.
            argb20Obj0 = new Gen2ARGB_Object(LED_Strip.Strip_0, _led_ctrl_by);
            argb20Obj1 = new Gen2ARGB_Object(LED_Strip.Strip_1, _led_ctrl_by);
            argb20Obj2 = new Gen2ARGB_Object(LED_Strip.Strip_2, _led_ctrl_by);
            argb20Obj3 = new Gen2ARGB_Object(LED_Strip.Strip_3, _led_ctrl_by);
            argb20Obj4 = new Gen2ARGB_Object(LED_Strip.Strip_4, _led_ctrl_by);


            if (spXml2 == "")
            {
                spXml2 = current_path + "sp.xml";
            }
            cfg_xml = current_path + "usdata2.xml";
            if (!File.Exists(cfg_xml))
            {
                cfg_xml = System.AppDomain.CurrentDomain.BaseDirectory + "usdata2.xml";
                if (!File.Exists(cfg_xml))
                {
                    LogFile.wrLog("[err_6986]: Can't not found xml file, path = " + cfg_xml, false);
                }
            }

            // @Feb-18-2019
            scenObj.GetCfgXmlPath(cfg_xml);

            if (devHandle != -1)
            {
                // The handle goes to the helpers before GetMcuInfo, so they already hold it
                // whatever the probe returns.
                argb20Obj0.SetMcuHandle(devHandle);
                argb20Obj1.SetMcuHandle(devHandle);
                argb20Obj2.SetMcuHandle(devHandle);
                argb20Obj3.SetMcuHandle(devHandle);
                argb20Obj4.SetMcuHandle(devHandle);

                if (GetMcuInfo() == 0x01)
                {
                    _assembly = Assembly.GetExecutingAssembly();
                    /// Load speed settings from XML file
                    LoadSpeedValFromXml();
                }
                else
                    uConnected = ERROR_INVALID_OPERATION;
            }
            else
            {
                uConnected = ERROR_INVALID_OPERATION;
            }
        }

        public bool Connect()
        {
            // Returns false in every case.
            return false;
        }

      

        public bool Disconnect()
        {
            /// @ Jul-06-2016 change ret var to bool value;
            if (InvkGHidApi.DisconnectDevice(m_vid, m_pid, 0) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Load Speed Value from Xml file, @Jul-11-2016
        /// </summary>

        public static uint LoadSpeedValFromXml()
        {
            // Fills the shared timing tables from sp.xml, one section per effect under
            // html/IT8297, such as Breathing, Flash and Wave. Every sp node in a section supplies
            // one row. Returns ERROR_SUCCESS only when the whole file loads without an exception.
            uint ret = ERROR_SUCCESS;
            int i;

            XmlDocument _xdoc = new XmlDocument();
            // A missing file returns before any table is touched, and bSpXmlLoaded2 is left as it
            // was.
            if (!File.Exists(spXml2))
            {
                LogFile.wrLog("[msg_173]: spXml2 path = " + spXml2, false);
                LogFile.wrLog("[warr_173]: sp.xml is not found.", false);
                return ERROR_INVALID_OPERATION;
            }

            try
            {
                _xdoc.Load(spXml2);
                // load PluseTiming
                XmlNodeList _nodelist = _xdoc.SelectNodes("html/IT8297/Breathing/sp");
                // i advances only for a row whose values all parse, so a bad row is skipped and
                // the next good row takes its slot. For example, rows with wtBase0 of "5", "x" and
                // "7" fill rows 0 and 1 with 5 and 7. Slots past the last good row keep their
                // earlier values.
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int m_wtbase0 = 0;
                    int m_wtbase1 = 0;
                    int m_wtbase2 = 0;

                    // If an sp node lacks this attribute, the indexer yields null and .Value
                    // throws. The catch below then ends the whole load.
                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    string szwtbase1 = xn.Attributes["wtBase1"].Value;
                    string szwtbase2 = xn.Attributes["wtBase2"].Value;

                    bool f0 = Int32.TryParse(szwtbase0, out m_wtbase0);
                    bool f1 = Int32.TryParse(szwtbase1, out m_wtbase1);
                    bool f2 = Int32.TryParse(szwtbase2, out m_wtbase2);

                    if (f0 && f1 && f2)
                    {
                        // More parsable rows than the table holds makes this index throw, which
                        // stops the load with every later section left unread.
                        PluseTiming[i, 0] = m_wtbase0;
                        PluseTiming[i, 1] = m_wtbase1;
                        PluseTiming[i, 2] = m_wtbase2;
                        i += 1;
                    }
                }

                // load Flash timing
                _nodelist = _xdoc.SelectNodes("html/IT8297/Flash/sp");
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int m_wtbase0 = 0;
                    int m_wtbase1 = 0;
                    int m_wtbase2 = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    string szwtbase1 = xn.Attributes["wtBase1"].Value;
                    string szwtbase2 = xn.Attributes["wtBase2"].Value;

                    bool f0 = Int32.TryParse(szwtbase0, out m_wtbase0);
                    bool f1 = Int32.TryParse(szwtbase1, out m_wtbase1);
                    bool f2 = Int32.TryParse(szwtbase2, out m_wtbase2);

                    if (f0 && f1 && f2)
                    {
                        FlashTiming[i, 0] = m_wtbase0;
                        FlashTiming[i, 1] = m_wtbase1;
                        FlashTiming[i, 2] = m_wtbase2;
                        i += 1;
                    }
                }

                // load Double Flash timing
                _nodelist = _xdoc.SelectNodes("html/IT8297/DFlash/sp");
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int m_wtbase0 = 0;
                    int m_wtbase1 = 0;
                    int m_wtbase2 = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    string szwtbase1 = xn.Attributes["wtBase1"].Value;
                    string szwtbase2 = xn.Attributes["wtBase2"].Value;

                    bool f0 = Int32.TryParse(szwtbase0, out m_wtbase0);
                    bool f1 = Int32.TryParse(szwtbase1, out m_wtbase1);
                    bool f2 = Int32.TryParse(szwtbase2, out m_wtbase2);

                    if (f0 && f1 && f2)
                    {
                        DFlashTiming[i, 0] = m_wtbase0;
                        DFlashTiming[i, 1] = m_wtbase1;
                        DFlashTiming[i, 2] = m_wtbase2;
                        i += 1;
                    }
                }

                // load CycleTiming
                _nodelist = _xdoc.SelectNodes("html/IT8297/Cycle/sp");
                // Cycle rows use only two attributes; a wtBase2 attribute, if present, is ignored.
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int m_wtbase0 = 0;
                    int m_wtbase1 = 0;
                   
                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    string szwtbase1 = xn.Attributes["wtBase1"].Value;
                   
                    bool f0 = Int32.TryParse(szwtbase0, out m_wtbase0);
                    bool f1 = Int32.TryParse(szwtbase1, out m_wtbase1);

                    if (f0 && f1)
                    {
                        CycleTiming[i, 0] = m_wtbase0;
                        CycleTiming[i, 1] = m_wtbase1;
                       
                        i += 1;
                    }
                }

                // load WaveTiming
                _nodelist = _xdoc.SelectNodes("html/IT8297/Wave/sp");
                // From here on each section fills a one-dimensional table from wtBase0 alone, with
                // the same skip-on-bad-row counting as above.
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int nWavBase = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;

                    bool f0 = Int32.TryParse(szwtbase0, out nWavBase);

                    if (f0)
                    {
                        WaveTiming[i] = nWavBase;
                        i += 1;
                    }
                }

                // 流星
                _nodelist = _xdoc.SelectNodes("html/IT8297/StarSlide/sp");
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int nWavBase = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    bool f0 = Int32.TryParse(szwtbase0, out nWavBase);

                    if (f0)
                    {
                        StarSlideTiming[i] = nWavBase;
                        i += 1;
                    }
                }

                // Meteor
                _nodelist = _xdoc.SelectNodes("html/IT8297/Meteor/sp");
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int nWavBase = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    bool f0 = Int32.TryParse(szwtbase0, out nWavBase);

                    if (f0)
                    {
                        MeteorTiming[i] = nWavBase;
                        i += 1;
                    }
                }

                // Shaking
                _nodelist = _xdoc.SelectNodes("html/IT8297/Shaking/sp");
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int nWavBase = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    bool f0 = Int32.TryParse(szwtbase0, out nWavBase);

                    if (f0)
                    {
                        ShakingTiming[i] = nWavBase;
                        i += 1;
                    }
                }

                // Explode,
                _nodelist = _xdoc.SelectNodes("html/IT8297/Explode/sp");
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int nWavBase = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    bool f0 = Int32.TryParse(szwtbase0, out nWavBase);

                    if (f0)
                    {
                        ExplodeTiming[i] = nWavBase;
                        i += 1;
                    }
                }

                // Recover,
                _nodelist = _xdoc.SelectNodes("html/IT8297/Recover/sp");
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int nWavBase = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    bool f0 = Int32.TryParse(szwtbase0, out nWavBase);

                    if (f0)
                    {
                        RecoverTiming[i] = nWavBase;
                        i += 1;
                    }
                }

                // DoubleMeteor
                _nodelist = _xdoc.SelectNodes("html/IT8297/DoubleMeteor/sp");
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int nWavBase = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    bool f0 = Int32.TryParse(szwtbase0, out nWavBase);

                    if (f0)
                    {
                        DoubleMeteorTiming[i] = nWavBase;
                        i += 1;
                    }
                }

                // ColorStack,
                _nodelist = _xdoc.SelectNodes("html/IT8297/ColorStack/sp");
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int nWavBase = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    bool f0 = Int32.TryParse(szwtbase0, out nWavBase);

                    if (f0)
                    {
                        ColorStackTiming[i] = nWavBase;
                        i += 1;
                    }
                }
                // ColorRain
                _nodelist = _xdoc.SelectNodes("html/IT8297/ColorRain/sp");
                i = 0;
                foreach (XmlNode xn in _nodelist)
                {
                    int nWavBase = 0;

                    string szwtbase0 = xn.Attributes["wtBase0"].Value;
                    bool f0 = Int32.TryParse(szwtbase0, out nWavBase);

                    if (f0)
                    {
                        ColorRainTiming[i] = nWavBase;
                        i += 1;
                    }
                }

                // Reached only when every section loaded without an exception, so this flag is
                // never set after a partial load.
                bSpXmlLoaded2 = true;
            }
            catch (Exception ex)
            {
                // Sections read before the failure keep their new values and later sections keep
                // their old ones. The flag above stays unset and the caller gets
                // ERROR_INVALID_OPERATION.
                LogFile.wrLog("[ex527]: LoadSpeedVal(), " + ex.Message, false);
                ret = ERROR_INVALID_OPERATION;
            }
            return ret;
        }

        public uint TurnOffLed(int iDivis = -1)
        {
            bool bSaveSetting = true;

            // A device that failed the constructor's probe gets the stored error back and nothing
            // is sent.
            if (uConnected == ERROR_INVALID_OPERATION)
            {
                return uConnected;
            }
            // The default of -1 turns off everything and saves the setting. Any other value, valid
            // zone or not, sends the off command without saving.
            if (iDivis != -1){
                /// @Jan-16-2016, custom zone off should no need to save settings
                bSaveSetting = false;
            }
            // The result of SetLedEffect is returned unchanged, and the fixed arguments 0, 0 and 9
            // are passed straight through.
            return SetLedEffect(LMode_8297.Off,
                0, 0, 9,
                iDivis, bSaveSetting);
        }
    }
}
