/*
 * Works out which lighting controller drives the board from MB_Id and the LED id, loads the zone
 * layout from an embedded XML resource, loads per-zone light settings and a pin bitmask from XML
 * files, writes settings back to XML and the registry, and opens the USB HID lighting MCUs.
 * LedFuncSupported runs first: it sets uChipId, LedFuncType, LedCtrlBy and the mode-support flags.
 * GetLayoutInfo, ParseCfgXml and ConnectMCU all read those fields. GetLayoutInfo fills lstLayout
 * and RGBs, and ParseUsdata2Xml uses them to cap and type lstParam, so layout must be loaded
 * before settings. ChkGen2InitScan and SaveUsdata2Xml then read lstParam by position. The
 * light-settings readers and writers use the user-data file when it exists and fall back to CfgXml
 * otherwise.
 */
#pragma warning disable 0168
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Xml;

using Microsoft.Win32;

using System.Reflection;

using RgbCommon;
using RgbMotherboard.IT86xx;
using RgbMotherboard.IT82950;
using RgbMotherboard.IT5711;
using RgbMotherboard.IT5702;
using RgbMotherboard.IT8297_5702;

namespace RgbMotherboard
{
    public partial class RGB_Motherboard : RGBFI.IRGBDev
                                 , RGBFI.ICorrection
                                 , RGBFI.IDStripLight
    {
        /// <summary>
        /// Each mode is a distinct single bit, so these can be tested one at a time through
        /// ModeSupport on the 32-bit LED id path.
        /// </summary>
        const uint BREATH_MODE = 0x1;
        const uint BEAT_MODE = 0x2;
        const uint AUTO_MODE = 0x4;
        const uint FLASHING_MODE = 0x8;
        const uint RANDOM_MODE = 0x10;
        const uint WAVE_MODE = 0x20;
        const uint DFLASHING_MODE = 0x40;
        const uint WAVE_MODE_1 = 0x80;
        const uint WAVE_MODE_2 = 0x100;

        /// <summary>
        /// Bit values OR-ed into the pin mask by ParseCfgXml for type-3 headers on pins "0", "1"
        /// and "2". MBM_IT5711 is 0x10, so the three pins land on bits 0, 1 and 4 rather than 0, 1
        /// and 2.
        /// </summary>
        const uint MBM_IT5701 = 1;
        const uint MBM_IT5702 = 2;
        const uint MBM_IT5711 = 0x10;

        #region Private Methods

        /// <summary>
        /// Returns ShareLib.TRUE once LedCtrlBy holds a controller and ShareLib.FALSE if it is
        /// still Unknown. Most branches assign LedCtrlBy only when their condition holds. A board
        /// whose condition fails therefore keeps whatever LedCtrlBy held before the call.
        /// </summary>
        uint LedFuncSupported()
        {
            // A 64-bit LED id takes chip id and layout type from the parser; a 32-bit id has them
            // packed into LedIdv4.
            if (bIsLedId64)
            {
                uChipId = ledId64Parser.uCtrlType;
                LedFuncType = ledId64Parser.LLayoutType;
            }
            else
            {
                // The chip id comes from bits 27 and up, and the layout type from bits 20–23.
                // Example: LedIdv4 = 0x18500000 gives 0x18500000 >> 27 = 3 and (0x18500000 >> 20)
                // & 0xF = 0x185 & 0xF = 5.
                uChipId = (LedIdv4 >> 27);
                LedFuncType = (LedIdv4 >> 20) & 0xF;
            }

            // Each board id, or group of ids, chooses a controller from the range LedFuncType
            // falls in, and some boards also branch on uChipId. Values outside every range leave
            // LedCtrlBy unchanged.
            switch (MB_Id)
            {
                // For these boards the controller comes straight from the 64-bit id parser, not
                // from a fixed choice.
                case (MBIdentify)201:
                case (MBIdentify)203:
                case (MBIdentify)205:
                case (MBIdentify)207:
                    if (LedFuncType > 0)
                        LedCtrlBy = ledId64Parser.cTRL_BY;
                    break;

                case (MBIdentify)39:
                    if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT82950;
                    break;

                case (MBIdentify)36:
                    if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT86xx_ARGB;
                    break;

                // Board 34 is the only case that sets LedCtrlBy to Unknown itself: type 1 or 3
                // gives IT82950, type 2 gives MixType1, and any other type gives Unknown.
                case (MBIdentify)34:
                    switch (LedFuncType)
                    {
                        case 1:
                        case 3:
                            LedCtrlBy = LED_CTRL_BY.IT82950;
                            break;
                        case 2:
                            LedCtrlBy = LED_CTRL_BY.MixType1;
                            break;
                        default:
                            LedCtrlBy = LED_CTRL_BY.Unknown;
                            break;
                    }
                    break;

                // Type 1–11 gives IT5711, 14 gives IT86xx_ARGB and 15 gives MixType1. Type 0, 12
                // and 13 assign nothing.
                case (MBIdentify)31:
                    if (LedFuncType > 0 && LedFuncType < 12)
                        LedCtrlBy = LED_CTRL_BY.IT5711;
                    else if (LedFuncType == 14)
                        LedCtrlBy = LED_CTRL_BY.IT86xx_ARGB;
                    else if (LedFuncType == 15)
                        LedCtrlBy = LED_CTRL_BY.MixType1;
                    break;

                // Type 1–13 gives IT5711 and any type of 14 or more gives MixType1. Only type 0
                // assigns nothing.
                case (MBIdentify)32:
                    if (LedFuncType > 0 && LedFuncType < 14)
                        LedCtrlBy = LED_CTRL_BY.IT5711;
                    else if (LedFuncType > 13)
                        LedCtrlBy = LED_CTRL_BY.MixType1;
                    break;

                case (MBIdentify)126:
                case (MBIdentify)33:
                case (MBIdentify)29:
                case (MBIdentify)35:
                case (MBIdentify)40:
                case (MBIdentify)41:
                case (MBIdentify)117:
                case (MBIdentify)118:
                case (MBIdentify)119:
                case (MBIdentify)120:
                case (MBIdentify)121:
                case (MBIdentify)122:
                case (MBIdentify)123:
                case (MBIdentify)124:
                case (MBIdentify)125:
                    if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT5711;
                    break;

                // Board 2 ignores LedFuncType: chip id 0 gives IT8295 and any other chip id gives
                // IT8297.
                case (MBIdentify)2:
                    if (uChipId == 0)
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    else
                        LedCtrlBy = LED_CTRL_BY.IT8297;
                    break;
                case (MBIdentify)9:
                    LedCtrlBy = LED_CTRL_BY.IT8297;
                    break;
                // Types 4, 5, 6 and 11 give IT8295. Every other type, including 0, falls to
                // PCH_IO, so this board always gets a controller.
                case (MBIdentify)3:
                    if (LedFuncType == 11 || (LedFuncType > 3 && LedFuncType < 7))
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    else
                        LedCtrlBy = LED_CTRL_BY.PCH_IO;
                    break;

                case (MBIdentify)4:
                case (MBIdentify)5:
                    if (LedFuncType > 3)
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    else
                        LedCtrlBy = LED_CTRL_BY.PCH_IO;
                    break;

                // Chip id 3 needs type ≥ 1 for IT8297. Any other chip id needs type ≥ 5 for
                // IT8295.
                case (MBIdentify)8:
                    if (uChipId == 3)
                    { 
                        if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT8297;
                    }
                    else if (LedFuncType > 4)
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    break;

                // Chip id 0 needs type ≥ 7 for IT8297. Any other chip id needs type ≥ 1 for
                // IT8297BX.
                case (MBIdentify)6:
                    if (uChipId == 0)
                    {
                        if (LedFuncType > 6)
                            LedCtrlBy = LED_CTRL_BY.IT8297;
                    }
                    else if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT8297BX;
                    break;

                case (MBIdentify)10:
                    if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT8297BX;
                    break;

                case (MBIdentify)11:
                case (MBIdentify)12:
                    if (LedFuncType > 3)
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    break;

                case (MBIdentify)13:
                    if (LedFuncType > 5)
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    break;

                case (MBIdentify)15:
                case (MBIdentify)16:
                case (MBIdentify)17:
                case (MBIdentify)18:
                    if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    break;

                case (MBIdentify)26:
                    if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT86xx;
                    break;

                // Type 12 and up gives IT86xx and type 1–11 gives IT5701, so the higher range must
                // be tested first.
                case (MBIdentify)25:
                    if (LedFuncType > 11)
                        LedCtrlBy = LED_CTRL_BY.IT86xx;
                    else if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT5701;
                    break;

                case (MBIdentify)22:
                case (MBIdentify)23:
                case (MBIdentify)24:
                case (MBIdentify)27:
                case (MBIdentify)28:
                case (MBIdentify)30:
                case (MBIdentify)111:
                case (MBIdentify)112:
                case (MBIdentify)114:
                case (MBIdentify)115:
                case (MBIdentify)116:
                    if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT5701;
                    break;

                case (MBIdentify)113:
                    if (LedFuncType > 2)
                        LedCtrlBy = LED_CTRL_BY.IT5701;
                    break;

                case (MBIdentify)103:
                    if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    break;

                case (MBIdentify)104:
                    if (LedFuncType > 6)
                        LedCtrlBy = LED_CTRL_BY.IT8295;
                    break;

                // Board 105 branches on chip id 1, 2 or 3. Any other chip id assigns nothing and
                // leads to the Unknown check below.
                case (MBIdentify)105:
                    switch (uChipId)
                    {
                        case 1:
                            if (LedFuncType > 6)
                            {
                                LedCtrlBy = LED_CTRL_BY.IT8295;
                            }
                            break;
                        case 2:
                            if (LedFuncType > 0)
                            { 
                                LedCtrlBy = LED_CTRL_BY.IT8297;
                            }
                            break;
                        case 3:
                            if (LedFuncType > 0)
                            { 
                                LedCtrlBy = LED_CTRL_BY.IT8297BX;
                            }
                            break;
                    }
                    break;

                // Only types 1 through 10 map to IT8297BX; 11 and above assign nothing.
                case (MBIdentify)106:
                    if ((LedFuncType > 0) && (LedFuncType < 11))
                        LedCtrlBy = LED_CTRL_BY.IT8297BX;
                    break;

                case (MBIdentify)107:
                    if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT8297BX;
                    break;

                case (MBIdentify)108:
                    if (LedFuncType > 1)
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    break;

                case (MBIdentify)109:
                    if (LedFuncType > 3)
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    break;

                case (MBIdentify)110:
                    if (LedFuncType > 0)
                        LedCtrlBy = LED_CTRL_BY.IT5702;
                    break;

                // An unlisted board is logged here. It then also reaches the Unknown check below
                // if LedCtrlBy held Unknown beforehand.
                default:
                    LogFile.wrLog("[err_026]: LedFuncSupported(), LedCtrlBy == LED_CTRL_BY.Unknown.");
                    break;
            }

            if (LedCtrlBy == LED_CTRL_BY.Unknown)
            {
                LogFile.wrLog("[warr_009]: LedFuncSupported(), LedCtrlBy == LED_CTRL_BY.Unknown.");
                return ShareLib.FALSE;
            }
            // This relies on the declaration order of LED_CTRL_BY: every value after IT8297BX
            // counts as USB-driven. The flag is only ever set to true here, never cleared.
            if (LedCtrlBy > LED_CTRL_BY.IT8297BX)
            {
                bCtrlFromUsb = true;
            }

            if (bIsLedId64)
            {
                // With a 64-bit id, breath, flash, dual flash and auto are assumed supported and
                // only the two wave modes come from the parser. The beat, random and plain wave
                // flags are not touched on this path.
                bBreathSupport = true;
                bFlashSupport = true;
                bDFlashSupport = true;
                bAutoSupport = true;
                bWave1Support = ledId64Parser.bSuppWave1;
                bWave2Support = ledId64Parser.bSuppWave2;
            }
            else
            {
                // With a 32-bit id, each mode flag is worked out from its own bit constant.
                bBreathSupport = ModeSupport(BREATH_MODE);
                bBeatSupport = ModeSupport(BEAT_MODE);
                bAutoSupport = ModeSupport(AUTO_MODE);
                bFlashSupport = ModeSupport(FLASHING_MODE);
                bRandomSupport = ModeSupport(RANDOM_MODE);
                bWaveSupport = ModeSupport(WAVE_MODE);
                bDFlashSupport = ModeSupport(DFLASHING_MODE);
                bWave1Support = ModeSupport(WAVE_MODE_1);
                bWave2Support = ModeSupport(WAVE_MODE_2);
            }
            return ShareLib.TRUE;
        }

        /// <summary>
        /// Reads the embedded layout table and returns true only when it finds a board element
        /// whose id and cid match, a child whose lft matches, and a zone count of at least 1. On
        /// success RGBs holds one red entry per zone and lstLayout holds one entry per zone
        /// element. A missing match, a zone count below 1, or any parse or resource error returns
        /// false.
        /// </summary>
        bool GetLayoutInfo()
        {
            bool ret = false;
            XmlReaderSettings settings = new XmlReaderSettings();
            XmlDocument doc = new XmlDocument();

            string Name = "RgbMotherboard.xmlFiles.divsmap.xml";
            // Clearing first keeps repeated calls from piling layout entries on top of the
            // previous board's entries.
            if (lstLayout.Count > 0)
                lstLayout.Clear();

            try
            {
                // The name must match the manifest resource name exactly. If it does not, the
                // stream is null, the StreamReader constructor throws, and the catch below turns
                // that into a false result.
                StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(Name));
                settings.IgnoreComments = true;
                settings.CloseInput = true;

                using (XmlReader reader = XmlReader.Create(sr, settings))
                {
                    doc.Load(reader);
                    foreach (XmlNode node in doc.SelectSingleNode("html").ChildNodes)//MB
                    {
                        XmlElement xe = (XmlElement)node;
                        string stmIndex = xe.GetAttribute("id");
                        string stChipId = xe.GetAttribute("cid");
                        string stCorVal = xe.GetAttribute("cor");
                        // cor_type is set from every board element visited before the id filter.
                        // After a successful return it holds the matching board's value; if no lft
                        // matches, it ends with the last element's value. A non-numeric cor throws
                        // and stops the whole read.
                        cor_type = int.Parse(stCorVal);

                        // The match is a string comparison of decimal text. MB_Id 36 with uChipId
                        // 0 matches id="36" cid="0", but id="036" would not match.
                        if (((int)MB_Id).ToString() != stmIndex || uChipId.ToString() != stChipId)
                            continue;
     #region (ledFuncType Node2)
                        foreach (XmlNode node2 in xe.ChildNodes)//ledFuncType
                        {
                            XmlElement x2 = (XmlElement)node2;
                            string ledFuncType = x2.GetAttribute("lft");
                            string zoneNum = x2.GetAttribute("zone");
                            // The layout type is compared as uppercase hex text. LedFuncType 10
                            // becomes "A", so the XML must say lft="A"; "10" or "a" will not
                            // match.
                            string ft = LedFuncType.ToString("X").ToUpper();
                            if (ledFuncType != ft) continue;

                            ledZone = int.Parse(zoneNum);
                            // A zone count below 1 ends the search with false at once, even if
                            // later elements might match.
                            if (ledZone < 1)
                            {
                                return false;
                            }

                            // The collection is replaced, not reused, and seeded with one red
                            // value per zone, so its count equals the zone attribute.
                            RGBs = new RGBFI.RGBValCollection();//ledZones 值之前设置
                            for (int i = 0; i < ledZone; i++)
                            {
                                RGBs.Add(new RGBFI.RGBVal(255, 0, 0));
                            }

                            #region (nodeNode3)
                            // Entries are appended in document order, so lstLayout[i] is the i-th
                            // zone element, not the element whose idx is i. Its count can also
                            // differ from the zone attribute.
                            foreach (XmlNode node3 in x2.ChildNodes)//node3, zone
                            {
                                int zIdx = 0;
                                int mapTo = 0;
                                int mcu_idx = 0;
                                int led_type = 0;
                                XmlElement x3 = (XmlElement)node3;

                                string strZone = x3.GetAttribute("idx");
                                zIdx = int.Parse(strZone);
                                strZone = x3.GetAttribute("mapto");
                                mapTo = int.Parse(strZone);
                                strZone = x3.GetAttribute("mcu");
                                mcu_idx = int.Parse(strZone);
                                strZone = x3.GetAttribute("led_type");
                                // GetAttribute returns an empty string for a missing attribute, so
                                // zones without led_type default to type 1.
                                if (strZone != "")
                                    led_type = int.Parse(strZone);
                                else
                                    led_type = 1;
                                LED_LAYOUT sll = new LED_LAYOUT();
                                sll.zIdx = zIdx;
                                sll.mapTo = mapTo;
                                sll.mcu_idx = mcu_idx;
                                sll.led_type = led_type;
                                lstLayout.Add(sll);
                            }
                            #endregion
                            // RGBs holds at least one entry here because ledZone ≥ 1 was checked.
                            // The method therefore returns at the first matching lft, and later
                            // elements with the same lft are never read.
                            if (RGBs != null && RGBs.Count > 0)
                            {
                                return true;
                            }
                            else { return false; }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[err_229]: read divsmap.xml fail, " + ex.Message);
            }

            // ret is never set to true, so reaching this line means failure.
            return ret;
        }

        /// <summary>
        /// Appends the saved per-zone settings to lstParam until it holds as many entries as RGBs.
        /// It never clears lstParam, so a list that is already full gains nothing. GetLayoutInfo
        /// must have run first: a null RGBs makes the cap check throw, which the outer handler logs
        /// and swallows.
        /// </summary>
        void ParseUsdata2Xml()
        {
            string sPath = usdata2Xml;
            XmlDocument doc = new XmlDocument();

            // If neither the user-data file nor the config file exists, nothing is loaded and
            // lstParam is left as it was.
            if (!File.Exists(sPath))
            {
                if (File.Exists(CfgXml))
                { sPath = CfgXml; }
                else { return; }
            }

            try
            {
                doc.Load(sPath);
                foreach (XmlNode node in doc.SelectSingleNode("html/lights").ChildNodes)
                {
                    // Caps the list at one entry per layout zone, so extra light elements in the
                    // file are ignored.
                    if (lstParam.Count == RGBs.Count) break;
                    // A bad element is logged and skipped, and later elements still load. lstParam
                    // is filled by position, so if element 1 fails, element 2's settings land at
                    // lstParam[1].
                    try
                    {
                        XmlElement xe = (XmlElement)node;
                        int id = int.Parse(xe.GetAttribute("idx"));
                        int mode = int.Parse(xe.GetAttribute("mode"));
                        // Colours are stored as hex text, so "00FF0000" parses to 0xFF0000.
                        int c0 = int.Parse(xe.GetAttribute("color0"), System.Globalization.NumberStyles.HexNumber);
                        int c1 = int.Parse(xe.GetAttribute("color1"), System.Globalization.NumberStyles.HexNumber);
                        int c2 = int.Parse(xe.GetAttribute("color2"), System.Globalization.NumberStyles.HexNumber);
                        int speed = int.Parse(xe.GetAttribute("sp"));
                        int bri = int.Parse(xe.GetAttribute("bri"));
                        LEDParam lp = new LEDParam();
                        lp.ledMode = mode;
                        lp.ledColor0 = c0;
                        lp.ledColor1 = c1;
                        lp.ledColor2 = c2;
                        lp.spLv = speed;
                        lp.briLv = bri;

                        // The LED type comes from the layout entry at position idx. If idx is past
                        // the end of lstLayout, ledType is left unset.
                        if (id < lstLayout.Count)
                            lp.ledType = lstLayout[id].led_type;
                        lstParam.Add(lp);
                    }
                    catch (Exception ex)
                    {
                        LogFile.wrLog("[ex546]: ParseUsdata2Xml(), " + ex.Message);
                    }
                }

                // Only the IT86xx ARGB controller reads the calibration pair. TryParse leaves a
                // value at 0 when its attribute is not a number. If the calibration element is
                // missing, the null cast throws into the outer handler, after the lights have
                // already been loaded.
                if (LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB)
                {
                    XmlElement xe = (XmlElement)doc.SelectSingleNode("html/it86xx_calib");
                    Int32.TryParse(xe.GetAttribute("argb1"), out it86xx_argb1_calib);
                    Int32.TryParse(xe.GetAttribute("argb2"), out it86xx_argb2_calib);
                }
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex549]: ParseUsdata2Xml(), " + ex.Message);
            }
        }

        /// <summary>
        /// Fills lstSCInfo and iSpecial from the mono_line table, appends zone descriptions to
        /// lstRgbZoneInfos, and stores a header pin bitmask in iPinCfg. It returns without reading
        /// anything for controllers at or before IT8297 in the enum. Errors while loading the file,
        /// or a missing html/mono_line node, are not caught here and reach the caller; errors in
        /// single elements are logged and skipped.
        /// </summary>
        void ParseCfgXml()
        {
            XmlDocument xd = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings();
            int Val = 0;
            int nAs1DU = 0;
            int nAs1X = 0;
            int HdAMode = 0;
            if (LedCtrlBy <= LED_CTRL_BY.IT8297)
            {
                return;
            }
            if (!File.Exists(CfgXml))
            {
                LogFile.wrLog("[warr_602]: ParseCfgXml(), rgbcfg.xml is not found. Path = " + CfgXml);
                return;
            }
            settings.IgnoreComments = true;
            using (XmlReader reader = XmlReader.Create(CfgXml, settings))
            {
                xd.Load(reader);
                #region Get Special Mainboard Info
                // Each special case is keyed by board id and a hex LED id. A malformed entry is
                // logged and left out of the list.
                foreach (XmlNode node in xd.SelectSingleNode("html/mono_line").ChildNodes)//special case
                {
                    try
                    {
                        XmlElement xe = (XmlElement)node;
                        int mnboard = Int32.Parse(xe.GetAttribute("mbid"));
                        ulong scled = UInt64.Parse(xe.GetAttribute("lid"), System.Globalization.NumberStyles.HexNumber);
                        int scase = Int32.Parse(xe.GetAttribute("num"));
                        lstSCInfo.Add(new SpecialCaseInfo(mnboard, scled, scase));
                    }
                    catch (Exception ex)
                    {
                        LogFile.wrLog("[ex145]: ParseCfgXml(), " + ex.Message);
                    }
                }

                // The first entry matching both MB_Id and LedIdv4 wins. This lookup uses the
                // 32-bit id, whereas the mb_config lookup below uses LedId64.
                foreach (SpecialCaseInfo ns in lstSCInfo)
                {
                    if ((int)MB_Id == ns.stMBid && LedIdv4 == ns.stLid)
                    {
                        iSpecial = ns.case_no;
                        break;
                    }
                }
                // This exact lowercase model name forces special case 3, overriding whatever the
                // table chose.
                if (modelName == "x870e aero x3d wood")
                {
                    iSpecial = 3;
                }
                #endregion
                #region mb_config
                // The lookup goes board id, then a child whose hex lid equals LedId64, then the
                // layout element whose id equals that child's layout_type. The elements of that
                // layout build the pin mask.
                foreach (XmlNode node in xd.SelectSingleNode("html/mb_config/mb_list").ChildNodes)//MB
                {
                    try
                    {
                        if (Int32.Parse(((XmlElement)node).GetAttribute("id")) != (int)MB_Id) continue;
                        foreach (XmlNode node2 in node.ChildNodes)
                        {
                            try
                            {
                                XmlElement xe = (XmlElement)node2;
                                if (UInt64.Parse(xe.GetAttribute("lid"), System.Globalization.NumberStyles.HexNumber) != LedId64) continue;
                                string layoutType = xe.GetAttribute("layout_type");

                                foreach (XmlNode node3 in xd.SelectSingleNode("html/mb_config/layout").ChildNodes)
                                {
                                    try
                                    {
                                        if (((XmlElement)node3).GetAttribute("id") != layoutType) continue;
                                        foreach (XmlNode node4 in node3.ChildNodes)
                                        {
                                            try
                                            {
                                                XmlElement xe4 = (XmlElement)node4;
                                                string zoneNum = xe4.GetAttribute("num");
                                                string led_type = xe4.GetAttribute("ltype");
                                                string pin_num = xe4.GetAttribute("pin_num");
                                                string ph_para = xe4.GetAttribute("ph_para");
                                                string desc = xe4.GetAttribute("desc");
                                                // A zone description is added only when num is
                                                // present. The list is appended to and never cleared
                                                // here.
                                                if (!string.IsNullOrEmpty(zoneNum))
                                                {
                                                    RgbZoneDesc zoneDesc = new RgbZoneDesc();
                                                    zoneDesc.znIndex = Int32.Parse(zoneNum);
                                                    zoneDesc.znDesc = desc;
                                                    lstRgbZoneInfos.Add(zoneDesc);
                                                }

                                                // Only ltype "3" (three-wire 5 V RGB header) and "4"
                                                // (addressable header) change the mask; other types
                                                // only contribute their zone description.
                                                switch (led_type)
                                                {
                                                    #region RgbLed
                                                    // An explicit pin sets that pin's bit. Entries
                                                    // without a pin are counted instead: the first adds
                                                    // 1, the second 2 and the third 16, and a fourth
                                                    // adds nothing. Example: three unpinned type-3
                                                    // entries give 0x13, the same mask as pins 0, 1 and
                                                    // 2.
                                                    case "3"://RgbLed 5V 3Line
                                                        if (pin_num != "")
                                                        {
                                                            switch (pin_num)
                                                            {
                                                                case "0":
                                                                    // OR-ing an already-set bit changes nothing, so this
                                                                    // branch just lets a duplicate pin pass without
                                                                    // effect.
                                                                    if ((Val & MBM_IT5701) == MBM_IT5701)
                                                                    { }
                                                                    else
                                                                        Val |= (int)MBM_IT5701;
                                                                    break;
                                                                case "1":
                                                                    if ((Val & MBM_IT5702) == MBM_IT5702)
                                                                    { }
                                                                    else
                                                                        Val |= (int)MBM_IT5702;
                                                                    break;
                                                                case "2":
                                                                    if ((Val & MBM_IT5711) == MBM_IT5711)
                                                                    { }
                                                                    else
                                                                        Val |= (int)MBM_IT5711;
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                        else if (nAs1DU == 0)
                                                        {
                                                            Val += 1;
                                                            nAs1DU++;
                                                        }
                                                        else if (nAs1DU == 1)
                                                        {
                                                            Val += 2;
                                                            nAs1DU++;
                                                        }
                                                        else if (nAs1DU == 2)
                                                        {
                                                            Val += 16;
                                                            nAs1DU++;
                                                        }
                                                        break;//end 3Line
                                                    #endregion RgbLed.

                                                    #region DLed
                                                    // Addressable headers: pin "2" sets 0x20 and pin "3"
                                                    // sets 0x40 whatever the strip generation. Pins "0"
                                                    // and "1" depend on Gen2 support, described below.
                                                    case "4":
                                                        if (pin_num != "")
                                                        {
                                                            switch (pin_num)
                                                            {
                                                                case "0"://D_LED1
                                                                    // With Gen2 support, pin 0 on IT5701 sets 0x100000
                                                                    // only when ph_para is missing or equal to 1; any
                                                                    // other ph_para sets nothing. On other controllers
                                                                    // Gen2 pin 0 sets 0x80, and without Gen2 it sets 4.
                                                                    if (bSuppGen2Strip)
                                                                    {
                                                                        if (LedCtrlBy == LED_CTRL_BY.IT5701)
                                                                        {
                                                                            HdAMode = 1;
                                                                            if (ph_para != "")
                                                                            {
                                                                                HdAMode = int.Parse(ph_para);
                                                                            }
                                                                            if (HdAMode == 1)
                                                                            {
                                                                                Val |= 0x100000;
                                                                            }
                                                                        }
                                                                        else Val |= 0x80;
                                                                    }
                                                                    else Val |= 4;
                                                                    break;
                                                                case "1"://D_LED2
                                                                    // Pin 1 sets 0x100 with Gen2 support and 8 without.
                                                                    if (bSuppGen2Strip) Val |= 0x100; else Val |= 8;
                                                                    break;
                                                                case "2"://D_LEDX
                                                                    Val |= 0x20;
                                                                    break;
                                                                case "3"://D_LEDCIR
                                                                    Val |= 0x40;
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                        else if (nAs1X == 0)
                                                        {
                                                            Val += 4;
                                                            nAs1X++;
                                                        }
                                                        else if (nAs1X == 1)
                                                        {
                                                            Val += 8;
                                                            nAs1X++;
                                                        }
                                                        break;//end DLED
                                                    #endregion DLed.

                                                    default:
                                                        break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                LogFile.wrLog("[ex476]: ParseCfgXml(), " + ex.Message);
                                            }
                                        }
                                        // Unless bits 0 and 1 are both set, both are cleared and
                                        // replaced with one marker bit. Val 0x1 becomes 0x10000,
                                        // while Val 0x2 or 0x0 becomes 0x20000, and 0x3 is kept as
                                        // it is.
                                        if ((Val & 0x3) != 0x3) //RGB Header + Unknow none
                                        {
                                            if ((Val & MBM_IT5701) != 0)
                                            {
                                                Val = (Val & ~0x3) | 0x10000;
                                            }
                                            else
                                            {
                                                Val = (Val & ~0x3) | 0x20000;
                                            }
                                        }
                                        // Without Gen2 support the same applies to bits 2 and 3.
                                        // For example, Val 0x17 has bit 2 but not bit 3, so it
                                        // becomes (0x17 & ~0xC) | 0x40000 = 0x40013. A value with
                                        // only bit 3, or neither bit, gets 0x80000 instead.
                                        if (!bSuppGen2Strip && ((Val & 0xC) != 0xC))
                                        {
                                            if ((Val & 4) != 0)
                                            {
                                                Val = (Val & ~0xC) | 0x40000;
                                            }
                                            else
                                            {
                                                Val = (Val & ~0xC) | 0x80000;
                                            }
                                        }
                                        // The first matching layout ends the whole method. If no
                                        // board, lid or layout matches, iPinCfg keeps its previous
                                        // value.
                                        iPinCfg = Val;
                                        return;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogFile.wrLog("[ex477]: ParseCfgXml(), " + ex.Message);
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                LogFile.wrLog("[ex445]: ParseCfgXml(), " + ex.Message);
                            }
                        }//LedId64
                    }
                    catch (Exception ex)
                    {
                        LogFile.wrLog("[ex146]: ParseCfgXml(), " + ex.Message);
                    }
                }//end MB
                 #endregion mb_config
            }//end using
        }
        /// <summary>
        /// Get the all led index which mapped to d-led3 of pch io in data_2.xml
        /// </summary>
        void ChkGen2InitScan()
        {//Gen2 Only
            // lstParam[i] is paired with lstLayout[i] by position, so both lists must follow the
            // same zone order. lstLayout must also be at least as long as lstParam, or the
            // indexing throws.
            for (int i = 0; i < lstParam.Count; i++)
            {
                // Only zones in mode 71 on a type-4 layout count. Their mapTo values 5 to 9 set
                // bits 0 to 4, so zones mapped to 5 and 7 give 0x5. Bits are OR-ed into the
                // existing flag and never cleared here.
                if (lstParam[i].ledMode == 71 && lstLayout[i].led_type == 4)
                {
                    switch (lstLayout[i].mapTo)
                    {
                        case 5:
                            gen2_init_scan_flag |= 1;
                            break;
                        case 6:
                            gen2_init_scan_flag |= 2;
                            break;
                        case 7:
                            gen2_init_scan_flag |= 4;
                            break;
                        case 8:
                            gen2_init_scan_flag |= 8;
                            break;
                        case 9:
                            gen2_init_scan_flag |= 0x10;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// sNode is an XPath, and both the node and the attribute must already exist: a missing one
        /// throws, which is logged and returns false. The whole document is loaded and saved again
        /// just to change one value.
        /// </summary>
        bool SetXmlAttrVal(string sNode, string AttrName, string sVal)
        {
            bool ret = true;
            XmlDocument doc = new XmlDocument();
            string sPath = "";
            // This uses the same file preference as the settings reader, so a write lands in the
            // file that the values were loaded from.
            if (File.Exists(usdata2Xml)) { sPath = usdata2Xml; }
            else { sPath = CfgXml; }

            if (!File.Exists(sPath)) { return false; }
            try
            {
                doc.Load(sPath);
                doc.SelectSingleNode(sNode).Attributes[AttrName].Value = sVal;
                doc.Save(sPath);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex579]: SetXmlAttrVal(), " + ex.Message);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Writes lstParam back onto the lights elements by position, not by their idx attribute,
        /// and stops once lstParam runs out, leaving extra elements unchanged. A missing attribute
        /// throws before Save, so in that case nothing is written.
        /// </summary>
        void SaveUsdata2Xml()
        {
            string sPath = usdata2Xml;
            XmlDocument doc = new XmlDocument();
            int n = 0;

            if (!File.Exists(usdata2Xml))
            {
                if (File.Exists(CfgXml))
                { sPath = CfgXml; }
                else { return; }
            }

            try
            {
                doc.Load(sPath);
                foreach (XmlNode node in doc.SelectSingleNode("html/lights").ChildNodes)
                {
                    if (n >= lstParam.Count) break;
                    int ledMode = lstParam[n].ledMode;
                    node.Attributes["mode"].Value = ledMode.ToString();
                    // X8 writes eight uppercase hex digits, so 0xFF0000 is saved as "00FF0000",
                    // which ParseUsdata2Xml reads back with HexNumber.
                    node.Attributes["color0"].Value = lstParam[n].ledColor0.ToString("X8");
                    // The second and third colours are written only for mode 50; for every other
                    // mode the stored values stay as they were.
                    if (ledMode == 50)
                    {
                        node.Attributes["color1"].Value = lstParam[n].ledColor1.ToString("X8");
                        node.Attributes["color2"].Value = lstParam[n].ledColor2.ToString("X8");
                    }
                    node.Attributes["sp"].Value = lstParam[n].spLv.ToString();
                    node.Attributes["bri"].Value = lstParam[n].briLv.ToString();
                    n++;
                }
                doc.Save(sPath);
            }
            catch (Exception ex)
            {
                LogFile.wrLog("[ex5789]: SaveUsdata2Xml(), " + ex.Message);
            }
        }

        /// <summary>
        /// Returns 0 on success, with obj holding the value or 0 if the value is absent. A missing
        /// key or any exception returns ERROR_INVALID_OPERATION with obj set to 0. The key is
        /// opened writable because reading IsFirstRun as 1 resets it to 0, so only the first read
        /// after it is set sees 1.
        /// </summary>
        uint GetRegVal(string ValName, ref object obj)
        {
            uint ret = 0;
            RegistryKey Regkey = Registry.LocalMachine;
            string subKeyName = @"SOFTWARE\NORRANO\AppCenter\ApInfo\RGBFusion";

            try
            {
                Regkey = Regkey.OpenSubKey(subKeyName, true);
                if (Regkey != null)
                {
                    obj = Regkey.GetValue(ValName, 0);
                    // The cast requires an int value. Any other registry type throws into the
                    // catch, which reports failure and sets obj to 0.
                    if (ValName == "IsFirstRun" && (int)obj == 1)
                    {
                        Regkey.SetValue("IsFirstRun", 0);
                    }
                }
                else
                {
                    obj = 0;
                    ret = ERROR_INVALID_OPERATION;
                }
            }
            catch (Exception ex)
            {
                obj = 0;
                ret = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex337]: GetRegVal(), " + ex.Message);
            }
            finally
            {
                // Regkey is either the opened subkey or, if OpenSubKey threw, still the
                // LocalMachine root; the finally block closes whichever one it holds.
                if (Regkey != null)
                {
                    Regkey.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes regVal under the same key and returns 0 on success, or ERROR_INVALID_OPERATION if
        /// the key is missing or the write throws.
        /// </summary>
        uint SetRegVal(string ValName, int regVal)
        {
            uint ret = 0;
            RegistryKey Regkey = Registry.LocalMachine;
            string subKeyName = @"SOFTWARE\NORRANO\AppCenter\ApInfo\RGBFusion";

            try
            {
                Regkey = Regkey.OpenSubKey(subKeyName, true);
                if (Regkey != null)
                {
                    Regkey.SetValue(ValName, regVal);
                }
                else
                {
                    ret = ERROR_INVALID_OPERATION;
                }
            }
            catch (Exception ex)
            {
                ret = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex438]: SetRegVal(), " + ex.Message);
            }
            finally
            {
                if (Regkey != null)
                {
                    Regkey.Close();
                }
            }
            return ret;
        }
        #region VID=1165
        /// <summary>
        /// Returns the number of matching HID devices found for the given vendor id, product id,
        /// usage page and report id. Only a positive count replaces cdevlist and fills it, so a
        /// failed call leaves the previous list in place. MyReportLength is indexed by device
        /// number and logged once per device.
        /// </summary>
        int connect_to_mcu(ushort vid, ushort pid, ushort devUp, ushort report_id)
        {
            int dn = 0;
            dn = InvkGHidApi.ConnectDevice(vid, pid, devUp, report_id, MyReportLength);
            if (dn > 0)
            {
                cdevlist = new Connected_Devices[dn];
                InvkGHidApi.GetConnectedList(vid, pid, cdevlist);
                for (int cn = 0; cn < dn; cn++)
                {
                    LogFile.wrLog(string.Format("[msg_183]: Device:{0}, FeatureLength = {1}, InputReportByteLength = {2}, OutputReportByteLength = {3}", cn, MyReportLength[cn].FeatureLength, MyReportLength[cn].InputReportLength, MyReportLength[cn].OutputReportLength));
                }
            }
            return dn;
        }

        /// <summary>
        /// Makes up to three connection attempts using the product id that matches LedCtrlBy;
        /// IT5701 and IT5702 share one product id. For controllers not listed here, no connection
        /// call is made.
        /// </summary>
        void ConnectMCU()
        {
            for (int nRetry = 0; nRetry < 3; nRetry++)
            {
                switch (LedCtrlBy)
                {
                    case LED_CTRL_BY.IT5711:
                        DevsCount = connect_to_mcu(0x048D, 0x5711, 0xFF89, 0xCC);
                        break;
                    case LED_CTRL_BY.IT5702:
                    case LED_CTRL_BY.IT5701:
                        DevsCount = connect_to_mcu(0x048D, 0x5702, 0xFF89, 0xCC);
                        break;
                    case LED_CTRL_BY.IT82950:
                        DevsCount = connect_to_mcu(0x048D, 0x8950, 0xFF89, 0xCC);
                        break;
                    case LED_CTRL_BY.IT8297:
                    case LED_CTRL_BY.IT8297BX:
                        DevsCount = connect_to_mcu(0x048D, 0x8297, 0xFF89, 0xCC);
                        break;
                }
                // Only devices that report OnBoardLed become MCU_8297 instances. Retries continue
                // until coll97 holds at least one, so finding only other devices counts as a
                // failed attempt.
                if (DevsCount >= 1)
                {
                    coll97.mCurrentPath = CurrentPath1;
                    foreach (Connected_Devices cdev in cdevlist)
                    {
                        LogFile.wrLog(string.Format("[msg_526]: cdev.device = {0}", cdev.device));
                        if (cdev.device == McuOnDevice.OnBoardLed)
                        {
                            MCU_8297 mcu97;
                            // Controllers after IT8297 in the enum pass LedCtrlBy to the MCU;
                            // IT8297 and earlier use the constructor without it.
                            if (LedCtrlBy > LED_CTRL_BY.IT8297)
                            {
                                mcu97 = new MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4, MB_Id, CurrentPath1, modelName, LedCtrlBy);
                            }
                            else
                            {
                                mcu97 = new MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4, MB_Id, CurrentPath1, modelName);
                            }
                            coll97.Add(mcu97);
                        }
                    }
                    if (coll97.McuCount > 0) break;
                }
            }
        }
        /// <summary>
        /// 使用彩色小板控制的主板，会识别不到MCU IT82950
        /// </summary>
        void ConnectMCU_2()
        {
            // Tries each product id in order, three times each, and stops at the first one that
            // gives an on-board MCU. It then overwrites LedCtrlBy and sets bCtrlFromUsb. For
            // example, if only a 0x5702 device is present, three failed 0x8297 tries are followed
            // by LedCtrlBy becoming IT5702. If nothing connects, LedCtrlBy is left unchanged.
            ushort[] listVendorId = { 0x8297, 0x5702, 0x5711 };
            foreach (ushort vendor_id in listVendorId)
            {
                for (int nRetry = 0; nRetry < 3; nRetry++)
                {
                    DevsCount = connect_to_mcu(0x048D, vendor_id, 0xFF89, 0xCC);
                    if (DevsCount >= 1)
                    {
                        coll97.mCurrentPath = CurrentPath1;
                        foreach (Connected_Devices cdev in cdevlist)
                        {
                            LogFile.wrLog(string.Format("[msg_5211]: cdev.device = {0}", cdev.device));
                            if (cdev.device == McuOnDevice.OnBoardLed)
                            {
                                MCU_8297 mcu97;
                                // The non-0x8297 constructor receives the LedCtrlBy value from
                                // before this call, because the new controller is assigned only
                                // after an MCU has been added.
                                if (vendor_id == 0x8297)
                                {
                                    mcu97 = new MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4, MB_Id, CurrentPath1, modelName);
                                }
                                else//0x5702, 0x5711
                                {
                                    mcu97 = new MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4, MB_Id, CurrentPath1, modelName, LedCtrlBy);
                                }
                                coll97.Add(mcu97);
                            }
                        }
                        if (coll97.McuCount > 0)
                        {
                            if (vendor_id == 0x5711) LedCtrlBy = LED_CTRL_BY.IT5711;
                            else if (vendor_id == 0x5702) LedCtrlBy = LED_CTRL_BY.IT5702;
                            else if (vendor_id == 0x8950) LedCtrlBy = LED_CTRL_BY.IT82950;
                            else if (vendor_id == 0x8297) LedCtrlBy = LED_CTRL_BY.IT8297BX;
                            bCtrlFromUsb = true;
                            return;
                        }
                    }
                }
            }//end listVendorId
        }
        #endregion VID=1165
        #endregion Private
    }
}
#pragma warning restore 0168
