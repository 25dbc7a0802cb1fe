/*
 * Decides which LED controller drives the board's lighting from MB_Id, the chip id and the layout
 * type taken from the LED id. It then uses those values to load the zone layout from an embedded
 * XML resource, the saved per-zone light settings and the pin configuration from XML files on
 * disk, and to open HID connections to the chosen controller. LedFuncSupported sets uChipId,
 * LedFuncType, LedCtrlBy and the mode flags, and GetLayoutInfo, ParseCfgXml and ConnectMCU all
 * read them. GetLayoutInfo fills lstLayout and RGBs, which ParseUsdata2Xml, ChkGen2InitScan and
 * SaveUsdata2Xml then index by zone position. Two registry helpers read and write integer values
 * under one fixed key.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Globalization;

using RGBFI;
using RgbCommon;
using RgbMotherboard.IT8297_5702;

namespace RgbMotherboard
{
    public partial class RGB_Motherboard : IRGBDev, ICorrection, IDStripLight
    {
        /// <summary>
        /// Maps the board id, the layout type and, for some boards, the chip id to LedCtrlBy, then
        /// fills the mode-support flags. It returns 1 when a controller is set and 0 when LedCtrlBy
        /// is Unknown. LedCtrlBy is only assigned inside branches whose condition holds, so if no
        /// condition matches it keeps whatever value it had before the call.
        /// </summary>
        private uint LedFuncSupported()
        {
            // A 64-bit LED id is already decoded by ledId64Parser; otherwise both values are bit
            // fields of the 32-bit LedIdv4.
            if (bIsLedId64)
            {
                uChipId = ledId64Parser.uCtrlType;
                LedFuncType = ledId64Parser.LLayoutType;
            }
            else
            {
                // Bits 31..27 hold the chip id and bits 23..20 the layout type. For example,
                // LedIdv4 = 0x18300000 gives uChipId = 0x18300000 >> 27 = 3 and LedFuncType =
                // (0x183 & 0x0F) = 3.
                uChipId = LedIdv4 >> 27;
                LedFuncType = (LedIdv4 >> 20) & 0x0F;
            }

            // Most cases pick a controller only when LedFuncType passes a threshold. A layout type
            // of 0 usually assigns nothing, and LedCtrlBy then keeps its prior value.
            switch (MB_Id)
            {
                case MBIdentify.Z490_AEROG:
                    {
                        if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT82950;
                        break;
                    }
                case MBIdentify.Z590_SELTEVIA_MASTER:
                    {
                        if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT86xx_ARGB;
                        break;
                    }
                case MBIdentify.Z590I_AERO_G:
                    {
                        // Layout types 1 and 3 select IT82950 and type 2 selects MixType1. Every
                        // other value sets Unknown, and this is the only branch in the switch that
                        // assigns Unknown explicitly.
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
                                {
                                    LedCtrlBy = LED_CTRL_BY.Unknown;
                                    break;
                                }
                        }
                        break;
                    }
                //IT5711
                case MBIdentify.B760I_GAMING_X:
                    {
                        // Types 1 to 11 select IT5711, 14 selects IT86xx_ARGB and 15 selects
                        // MixType1. Types 0, 12 and 13 assign nothing.
                        if (LedFuncType >= 1 && LedFuncType <= 11)
                            LedCtrlBy = LED_CTRL_BY.IT5711;
                        else if (LedFuncType == 14)
                            LedCtrlBy = LED_CTRL_BY.IT86xx_ARGB;
                        else if (LedFuncType == 15)
                            LedCtrlBy = LED_CTRL_BY.MixType1;
                        break;
                    }
                // All board ids in this group, including the two given only as numbers, share one
                // rule: any nonzero layout type selects IT5711.
                case MBIdentify.Z590_SELTEVIA_ELITE_AX:
                case MBIdentify.Z590_SELTEVIA_ELITE_AX_ICE:
                case MBIdentify.Z590_SELTEVIA_XTREME_WATERFORCE:
                case MBIdentify.Z590I_AERO_G_SF:
                case MBIdentify.W290M_AERO_X3:
                case MBIdentify.Z790_AERO_G:
                case MBIdentify.B760I_SELTEVIA_PRO:
                case MBIdentify.B760M_SELTEVIA_PRO_AX:
                case MBIdentify.B760M_DS3H_AX_DDR4:
                case MBIdentify.B760M_GAMING_AX:
                case MBIdentify.Z790M_SELTEVIA_ELITE_AX:
                case MBIdentify.B760_GAMING_X_AX:
                case MBIdentify.Z790_GAMING_X:
                case (MBIdentify)124:
                case (MBIdentify)125:
                    {
                        if (LedFuncType >= 1)
                            LedCtrlBy = LED_CTRL_BY.IT5711;
                        break;
                    }
                case MBIdentify.A_SERIES_MOBO:
                    {
                        // Types 1 to 13 select IT5711 and types 14 and above select MixType1, so
                        // every nonzero type picks a controller.
                        if (LedFuncType > 0 && LedFuncType < 14)
                            LedCtrlBy = LED_CTRL_BY.IT5711;
                        else if (LedFuncType > 13)
                            LedCtrlBy = LED_CTRL_BY.MixType1;
                        break;
                    }
                //IT8297
                case MBIdentify.H510M_S2:
                    {
                        // Here the chip id alone decides, whatever the layout type: chip 0 selects
                        // IT8295 and any other chip selects IT8297.
                        if (uChipId == 0)
                            LedCtrlBy = LED_CTRL_BY.IT8295;
                        else
                            LedCtrlBy = LED_CTRL_BY.IT8297;

                        break;
                    }
                case MBIdentify.H510M_K:
                    {
                        // This is the only case that assigns a controller without checking any id
                        // field.
                        LedCtrlBy = LED_CTRL_BY.IT8297;
                        break;
                    }
                case MBIdentify.B560_SELTEVIA_MASTER:
                    {
                        // Layout types 4, 5, 6 and 11 select IT8295. Every other value, including
                        // 0, falls back to PCH_IO, so this board always gets a controller.
                        if (LedFuncType == 11 || (LedFuncType > 3 && LedFuncType < 7))
                            LedCtrlBy = LED_CTRL_BY.IT8295;
                        else
                            LedCtrlBy = LED_CTRL_BY.PCH_IO;
                        break;
                    }
                case MBIdentify.Z490_SELTEVIA_MASTER:
                case MBIdentify.Z490I_SELTEVIA_MASTER:
                    {
                        // Types above 3 select IT8295 and types 0 to 3 select PCH_IO. Both board
                        // ids listed share this rule.
                        if (LedFuncType > 3)
                            LedCtrlBy = LED_CTRL_BY.IT8295;
                        else
                            LedCtrlBy = LED_CTRL_BY.PCH_IO;
                        break;
                    }
                case MBIdentify.Z590_SELTEVIA_MASTER_V2:
                    {
                        // Chip id 3 selects IT8297 for any nonzero layout. Any other chip id needs
                        // a layout above 4 and selects IT8295 instead.
                        if (uChipId == 0x03)
                        {
                            //Z590 SELTEVIA MASTER V2 and IT8297
                            if (LedFuncType > 0)
                                LedCtrlBy = LED_CTRL_BY.IT8297;
                        }
                        else if (LedFuncType > 4)
                            LedCtrlBy = LED_CTRL_BY.IT8295;
                        break;
                    }
                case MBIdentify.B560M_SELTEVIA_ELITE:
                    {
                        // Chip 0 needs a layout above 6 and selects IT8297. Other chip ids select
                        // IT8297BX for any nonzero layout.
                        if (uChipId == 0)
                        {
                            if (LedFuncType > 6)
                                LedCtrlBy = LED_CTRL_BY.IT8297;
                        }
                        else
                        {
                            if (LedFuncType > 0)
                                LedCtrlBy = LED_CTRL_BY.IT8297BX;
                        }
                        break;
                    }
                case MBIdentify.B560I_SELTEVIA_PRO_AX:
                    {
                        if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT8297BX;
                        break;
                    }
                //IT5702
                case MBIdentify.B650I_SELTEVIA_ULTRA_AMD:
                case MBIdentify.B650I_SELTEVIA_ULTRA_AMD_6E:
                    {
                        // Both board ids here need a layout type of at least 4 before IT5702 is
                        // chosen.
                        if (LedFuncType > 3)
                            LedCtrlBy = LED_CTRL_BY.IT5702;
                        break;
                    }
                case MBIdentify.X670_GAMING_X_AX_V2:
                    {
                        if (LedFuncType > 5)
                            LedCtrlBy = LED_CTRL_BY.IT5702;
                        break;
                    }
                case MBIdentify.X570S_SELTEVIA_MASTER:
                case MBIdentify.B650_SELTEVIA_ULTRA_AMD:
                case MBIdentify.B650_GAMING_X_AX_V2_AMD:
                case MBIdentify.X570_SELTEVIA_ULTRA:
                    {
                        if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT5702;
                        break;
                    }
                //IT86xx
                case MBIdentify.X470_SELTEVIA_GAMING_7_WIFI:
                    {
                        if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT86xx;
                        break;
                    }
                case MBIdentify.AB350_GAMING_3:
                    {
                        // The order of the tests matters: types above 11 select IT86xx, and only
                        // types 1 to 11 reach the IT5701 branch.
                        if (LedFuncType > 11)
                            LedCtrlBy = LED_CTRL_BY.IT86xx;
                        else if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT5701;
                        break;
                    }
                case MBIdentify.X470_SELTEVIA_ULTRA_GAMING_2_WIFI:
                case MBIdentify.AX370_SELTEVIA_GAMING_5:
                case MBIdentify.X399_SELTEVIA_XTREME:
                case MBIdentify.X570_I_SELTEVIA_PRO_WIFI:
                case MBIdentify.X570_SELTEVIA_XTREME:
                case MBIdentify.B450_SELTEVIA_M:
                case MBIdentify.B550_SELTEVIA_MASTER:
                case MBIdentify.B550_SELTEVIA_XTREME:
                case MBIdentify.B550_GAMING_X_V2:
                case MBIdentify.B550I_SELTEVIA_PRO_AX:
                case MBIdentify.B550_SELTEVIA_PRO:
                    {
                        if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT5701;
                        break;
                    }
                case MBIdentify.X570_SELTEVIA_XTREME_REV10:
                    {
                        // Types 1 and 2 assign nothing on this board; only types 3 and above
                        // select IT5701.
                        if (LedFuncType > 2)
                            LedCtrlBy = LED_CTRL_BY.IT5701;
                        break;
                    }
                //single IT8295
                case MBIdentify.X299_SELTEVIA_MASTER:
                    {
                        if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT8295;
                        break;
                    }
                case MBIdentify.X299_K6:
                    {
                        // Only layout types above 6 select IT8295 here.
                        if (LedFuncType > 6)
                            LedCtrlBy = LED_CTRL_BY.IT8295;
                        break;
                    }
                //qty: 2: IT8297 + IT8295
                case MBIdentify.Z890_SELTEVIA_TACHYON_ICE:
                    {
                        // The chip id picks the controller: chip 1 with a layout above 6 selects
                        // IT8295, chip 2 selects IT8297 and chip 3 selects IT8297BX, the last two
                        // for any nonzero layout. Other chip ids assign nothing.
                        if (uChipId == 1 && LedFuncType > 6)
                            LedCtrlBy = LED_CTRL_BY.IT8295;
                        else if (uChipId == 2 && LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT8297;
                        else if (uChipId == 3 && LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT8297BX;
                        break;
                    }
                case MBIdentify.Z890_SELTEVIA_XTREME_X3D_OC:
                    {
                        // Only types 1 to 10 select IT8297BX; type 11 and above assign nothing.
                        if (LedFuncType > 0 && LedFuncType < 11)
                            LedCtrlBy = LED_CTRL_BY.IT8297BX;

                        break;
                    }
                case MBIdentify.X670_SELTEVIA_PRO_X_REV10:
                    {
                        if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT8297BX;
                        break;
                    }
                case MBIdentify.B650E_SELTEVIA_ELITE_X_AX:
                    {
                        // Any type from 2 up selects IT5702.
                        if (LedFuncType > 1)
                            LedCtrlBy = LED_CTRL_BY.IT5702;
                        break;
                    }
                case MBIdentify.X670_GAMING_X_AX:
                    {
                        if (LedFuncType > 3)
                            LedCtrlBy = LED_CTRL_BY.IT5702;
                        break;
                    }
                case MBIdentify.Z890_GAMING_X:
                    {
                        if (LedFuncType > 0)
                            LedCtrlBy = LED_CTRL_BY.IT5702;
                        break;
                    }
                //Mix type1
                case MBIdentify.AMD_BASIC:
                case (MBIdentify)203:
                case (MBIdentify)205:
                case (MBIdentify)207:
                    {
                        // For these boards the controller comes straight from the 64-bit ID parser
                        // and not from this table.
                        if (LedFuncType > 0)
                            LedCtrlBy = ledId64Parser.cTRL_BY;
                        break;
                    }
                default:
                    {
                        // An unlisted board only logs and leaves LedCtrlBy unchanged, so the
                        // Unknown check below decides the return value.
                        LogFile.wrLog("[err_026]: LedFuncSupported(), LedCtrlBy == LED_CTRL_BY.Unknown.", false);
                        break;
                    }
            }

            // Unknown returns 0 before any mode flag is touched, so the flags keep their earlier
            // values. Otherwise, any controller whose enum value is greater than MazteConv sets
            // bCtrlFromUsb; this depends on the declaration order of LED_CTRL_BY. bCtrlFromUsb is
            // only ever set to true here, never cleared.
            if (LedCtrlBy == LED_CTRL_BY.Unknown)
            {
                LogFile.wrLog("[warr_009]: LedFuncSupported(), LedCtrlBy == LED_CTRL_BY.Unknown.", false);
                return 0;
            }
            else if (LedCtrlBy > LED_CTRL_BY.MazteConv)
                bCtrlFromUsb = true;

            // On the 64-bit path, breath, flash, dual flash and auto are forced on, and only the
            // two wave flags come from the parser. bBeatSupport, bRandomSupport and bWaveSupport
            // are not assigned on this path.
            if (bIsLedId64)
            {
                bBreathSupport = true;
                bFlashSupport = true;
                bDFlashSupport = true;
                bAutoSupport = true;
                bWave1Support = ledId64Parser.bSuppWave1;
                bWave2Support = ledId64Parser.bSuppWave2;
            }
            else
            {
                // On the 32-bit path, ModeSupport tests one mode bit for each flag.
                bBreathSupport = ModeSupport((uint)LedModeSupport.Breath);
                bBeatSupport = ModeSupport((uint)LedModeSupport.Beat);
                bAutoSupport = ModeSupport((uint)LedModeSupport.Auto);
                bFlashSupport = ModeSupport((uint)LedModeSupport.Flash);
                bRandomSupport = ModeSupport((uint)LedModeSupport.Random);
                bWaveSupport = ModeSupport((uint)LedModeSupport.Wave);
                bDFlashSupport = ModeSupport((uint)LedModeSupport.DFlash);

                // The flag names are shifted by one from the enum names: bWave1Support reads the
                // Wave2 bit and bWave2Support reads the Wave3 bit.
                bWave1Support = ModeSupport((uint)LedModeSupport.Wave2);
                bWave2Support = ModeSupport((uint)LedModeSupport.Wave3);
            }

            return 1;
        }

        /// <summary>
        /// Scans the embedded divsmap.xml for the element whose id equals the board id and whose
        /// cid equals uChipId, then for its child whose lft equals the layout type in hex. From
        /// that child it builds ledZone, RGBs and one lstLayout record per grandchild. It returns
        /// true only for a match with at least one zone, and false when there is no match, when the
        /// zone count is below 1 or when an exception occurs.
        /// </summary>
        private bool GetLayoutInfo()
        {
            // rc is never set to true, because success returns from inside the loops; reaching the
            // end means no matching layout or a logged exception.
            bool rc = false;

            string resStr = "";
            XmlReaderSettings XSettings = new XmlReaderSettings();
            XmlDocument xmlDoc = new XmlDocument();

            resStr = @"RgbMotherboard.xmlFiles.divsmap.xml";

            // Clearing first stops a repeated call from appending a second copy of the layout.
            if (lstLayout.Count > 0) lstLayout.Clear();

            try
            {
                // The resource name is the assembly's default namespace plus its folder path. A
                // missing resource gives a null stream, and the StreamReader constructor then
                // throws ArgumentNullException, which is caught and logged below.
                StreamReader fs = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resStr));

                XSettings.IgnoreComments = true;
                // CloseInput makes disposing the XmlReader also close the StreamReader it wraps.
                XSettings.CloseInput = true;
                using (XmlReader reader = XmlReader.Create(fs, XSettings))
                {
                    xmlDoc.Load(reader);
                    foreach (XmlNode xNode in xmlDoc.SelectSingleNode("html").ChildNodes)
                    {
                        XmlElement xe = (XmlElement)xNode;
                        string sAttr = xe.GetAttribute("id");
                        string scAttr = xe.GetAttribute("cid");
                        string sCorType = xe.GetAttribute("cor");

                        // cor_type is parsed from every board element visited, not only the one
                        // that matches. On success it holds the matched element's value; otherwise
                        // it holds the last one read. A missing or non-numeric cor throws
                        // FormatException, which ends the whole scan in the catch.
                        cor_type = Int32.Parse(sCorType);

                        // Both sides are compared as decimal strings; for example, board id 42 and
                        // chip 3 match id="42" cid="3" exactly.
                        if (((int)MB_Id).ToString() == sAttr && uChipId.ToString() == scAttr)
                        {
                            foreach (XmlNode xNext in xe.ChildNodes)
                            {
                                
                                XmlElement xf = (XmlElement)xNext;
                                string strAtt1 = xf.GetAttribute("lft");
                                string strAtt2 = xf.GetAttribute("zone");

                                // The layout type is written as uppercase hex, so lft must use hex
                                // digits: 3 matches "3", 11 matches "B" and 15 matches "F".
                                string str_zone_mode = LedFuncType.ToString("X").ToUpper();

                                if (strAtt1 == str_zone_mode)
                                {
                                    //zones
                                    ledZone = Int32.Parse(strAtt2);

                                    // A zone count of 0 or less rejects the layout at once,
                                    // leaving lstLayout empty and RGBs as it was.
                                    if (ledZone < 1)
                                        return false;

                                    // RGBs is recreated with one red (255, 0, 0) entry per zone.
                                    // Its count later caps how many saved settings ParseUsdata2Xml
                                    // loads.
                                    RGBs = new RGBValCollection();
                                    
                                    for (int i = 0; i < ledZone; i++)
                                        RGBs.Add(new RGBVal(255, 0, 0));

                                    // Each child is one LED record. idx, mapto and mcu are
                                    // required, since Int32.Parse throws on the empty string
                                    // returned for a missing attribute. That abort reaches the
                                    // outer catch and leaves lstLayout partly filled.
                                    foreach (XmlNode xRec in xf.ChildNodes)
                                    {
                                        int zIdx = 0;
                                        int mapTo = 0;
                                        int mcu_idx = 0;
                                        int led_type = 0;

                                        XmlElement xg = (XmlElement)xRec;

                                        string str_att = xg.GetAttribute("idx");
                                        zIdx = Int32.Parse(str_att);

                                        str_att = xg.GetAttribute("mapto");
                                        mapTo = Int32.Parse(str_att);

                                        str_att = xg.GetAttribute("mcu");
                                        mcu_idx = Int32.Parse(str_att);

                                        //led_type
                                        str_att = xg.GetAttribute("led_type");
                                        // GetAttribute returns an empty string when the attribute
                                        // is absent, so records without led_type default to
                                        // TYPE_1_3P.
                                        if (str_att != "")
                                            led_type = Int32.Parse(str_att);
                                        else
                                            led_type = (int)LED_TYPE.TYPE_1_3P;

                                        LED_LAYOUT r = new LED_LAYOUT();
                                        r.zIdx = zIdx;
                                        r.mapTo = mapTo;
                                        r.mcu_idx = mcu_idx;
                                        r.led_type = led_type;

                                        // Records are appended in document order, and later
                                        // methods index lstLayout by that position, not by zIdx.
                                        lstLayout.Add(r); //save layout array
                                    }
                                    // RGBs was just created with ledZone ≥ 1 entries, so this test
                                    // returns true whenever a layout matched.
                                    if (RGBs != null && RGBs.Count > 0)
                                        return true;
                                    else
                                        return false;
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any parse, cast or resource failure is logged here and the method falls through
                // to return false.
                LogFile.wrLog("[err_229]: read divsmap.xml fail, " + e.Message, false);
            }

            return rc;
        }

        /// <summary>
        /// Loads the saved per-zone settings from usdata2Xml, or from CfgXml when usdata2Xml is
        /// absent, and does nothing if neither file exists. It appends one LEDParam per html/lights
        /// child until lstParam holds as many entries as RGBs. A child that fails to parse is
        /// logged and skipped, so every later entry moves up one position in lstParam.
        /// </summary>
        private void ParseUsdata2Xml()
        {
            string curFile = "";
            XmlDocument docXml = new XmlDocument();
            if (File.Exists(usdata2Xml))
                curFile = usdata2Xml;
            else
            {
                if (File.Exists(CfgXml))
                    curFile = CfgXml;
                else
                    return;
            }

            try
            {
                docXml.Load(curFile);
                foreach (XmlNode xNode in docXml.SelectSingleNode("html/lights").ChildNodes)
                {
                    // lstParam is not cleared, so entries from an earlier call count toward the
                    // limit. RGBs must already have been built by GetLayoutInfo; a null RGBs
                    // throws and is caught by the outer handler.
                    if (lstParam.Count == RGBs.Count)
                        break;

                    try
                    {
                        XmlElement xe = (XmlElement)xNode;
                        int zone = Int32.Parse(xe.GetAttribute("idx"));
                        int mode = Int32.Parse(xe.GetAttribute("mode"));
                        // Colors are hex without a prefix, so "00FF0000" parses to 16711680. An
                        // eight-digit value with the top bit set parses as a negative Int32, for
                        // example "FF000000" to -16777216, which matches the X8 text
                        // SaveUsdata2Xml writes.
                        int c0 = Int32.Parse(xe.GetAttribute("color0"), NumberStyles.HexNumber);
                        int c1 = Int32.Parse(xe.GetAttribute("color1"), NumberStyles.HexNumber);
                        int c2 = Int32.Parse(xe.GetAttribute("color2"), NumberStyles.HexNumber);
                        int sp = Int32.Parse(xe.GetAttribute("sp"));
                        int bri = Int32.Parse(xe.GetAttribute("bri"));

                        LEDParam l = new LEDParam();
                        l.ledMode = mode;
                        l.ledColor0 = c0;
                        l.ledColor1 = c1;
                        l.ledColor2 = c2;
                        l.spLv = sp;
                        l.briLv = bri;

                        // ledType is copied from the layout record at the position given by idx
                        // only when idx is in range; otherwise it keeps the LEDParam default.
                        if (zone >= 0 && zone < lstLayout.Count)
                            l.ledType = lstLayout[zone].led_type;

                        lstParam.Add(l);
                    }
                    catch (Exception e)
                    {
                        LogFile.wrLog("[ex546]: ParseUsdata2Xml(), " + e.Message, false);
                    }
                }

                // Only the IT86xx_ARGB controller reads calibration values. int.TryParse sets the
                // field to 0 when an attribute is missing or not a number.
                if (LedCtrlBy == LED_CTRL_BY.IT86xx_ARGB)
                {
                    XmlElement xhc = (XmlElement)docXml.SelectSingleNode("html/it86xx_calib");
                    int.TryParse(xhc.GetAttribute("argb1"), out it86xx_argb1_calib);
                    int.TryParse(xhc.GetAttribute("argb2"), out it86xx_argb2_calib);
                }
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex549]: ParseUsdata2Xml(), " + e.Message, false);
            }
        }

        /// <summary>
        /// zone LED pin config data parse
        /// </summary>
        private void ParseCfgXml()
        {
            // Only controllers ordered after IT5701 get here. The method reads the mono_line table
            // to set iSpecial, then follows board id, then the lid that equals LedId64, then
            // layout_type into the layout table. Each pin record there adds bits to type_3p or
            // type_4p, and the result is stored in iPinCfg. Nested try blocks mean a bad record
            // only skips that record or entry.
            XmlDocument docXml = new XmlDocument();
            XmlReaderSettings XSettings = new XmlReaderSettings();
            int type_4p = 0;
            int type_3p = 0;

            // Returning here leaves iPinCfg, iSpecial and lstRgbZoneInfos at their previous
            // values.
            if (LedCtrlBy <= LED_CTRL_BY.IT5701) //IT5701 includes PCH_IO
                return;

            if (!File.Exists(CfgXml))
            {
                LogFile.wrLog("[warr_602]: ParseCfgXml(), rgbcfg.xml is not found. Path = " + CfgXml, false);
                return;
            }

            XSettings.IgnoreComments = true;
            // Loading and the top-level node lookups are outside any try block, so a malformed
            // file or a missing mono_line node throws out to the caller.
            using (XmlReader reader = XmlReader.Create(CfgXml, XSettings))
            {
                docXml.Load(reader);

                //special case
                foreach (XmlNode xNode in docXml.SelectSingleNode("html/mono_line").ChildNodes)
                {
                    try
                    {
                        XmlElement xe = (XmlElement)xNode;
                        int mbid = Int32.Parse(xe.GetAttribute("mbid"));
                        // lid is hex text and is parsed without a prefix.
                        UInt64 lid = UInt64.Parse(xe.GetAttribute("lid"), NumberStyles.HexNumber);
                        int num = Int32.Parse(xe.GetAttribute("num"));

                        // lstSCInfo is never cleared, so repeated calls add duplicates; the first
                        // match wins below, so duplicates don't change iSpecial.
                        lstSCInfo.Add(new SpecialCaseInfo(mbid, lid, num));
                    }
                    catch (Exception e)
                    {
                        LogFile.wrLog("[ex145]: ParseCfgXml(), " + e.Message, false);
                    }

                }

                foreach (SpecialCaseInfo scinfo in lstSCInfo)
                {
                    // The special-case table is matched on the 32-bit LedIdv4, while mb_list below
                    // is matched on LedId64. When nothing matches, iSpecial keeps its prior value.
                    if ((int)MB_Id == scinfo.stMBid && LedIdv4 == scinfo.stLid)
                    {
                        iSpecial = scinfo.case_no;
                        break;
                    }
                }

                // One exact lowercase model name forces case 3, overriding any table match.
                if (modelName == "x870e aero x3d wood")
                    iSpecial = 3;

                XmlNodeList idNodeList = docXml.SelectSingleNode("html/mb_config/mb_list").ChildNodes;
                // These counters give pins with no pin_num their slots in order of appearance.
                // They are shared by all records read in this call.
                int idx_t4p = 0;
                int idx_t3p = 0;

                foreach (XmlNode xNode in idNodeList)
                {
                    try
                    {
                        String id_str = ((XmlElement)xNode).GetAttribute("id");
                        // The id is compared numerically. A non-numeric id throws, is logged, and
                        // skips only that mb_list entry.
                        if (Int32.Parse(id_str) == ((int)MB_Id))
                        {
                            XmlNodeList dNodeList = xNode.ChildNodes;
                            foreach (XmlNode d_node in dNodeList)
                            {
                                try
                                {
                                    XmlElement xe = (XmlElement)d_node;

                                    UInt64 lid = UInt64.Parse(xe.GetAttribute("lid"), NumberStyles.HexNumber);
                                    if (lid == LedId64)
                                    {
                                        string lay_type = xe.GetAttribute("layout_type");
                                        // The layout is found by comparing the id string to
                                        // layout_type, and only the first layout with that id is
                                        // used, because the method returns after it.
                                        XmlNodeList layoutNodeList = docXml.SelectSingleNode("html/mb_config/layout").ChildNodes;

                                        foreach (XmlNode lNode in layoutNodeList)
                                        {
                                            try
                                            {
                                                String layStr = ((XmlElement)lNode).GetAttribute("id");
                                                if (layStr == lay_type)
                                                {
                                                    foreach (XmlNode l_node in lNode.ChildNodes)
                                                    {
                                                        try
                                                        {
                                                            XmlElement xle = (XmlElement)l_node;

                                                            string zone_num = xle.GetAttribute("num");
                                                            string ledTypeVal = xle.GetAttribute("ltype");
                                                            string pinNum = xle.GetAttribute("pin_num");
                                                            string ph_para = xle.GetAttribute("ph_para");
                                                            string desc = xle.GetAttribute("desc");

                                                            // Records with num add a zone description. Records
                                                            // without num still contribute their pin bits below.
                                                            if (!String.IsNullOrEmpty(zone_num))
                                                            {
                                                                RgbZoneDesc z = new RgbZoneDesc();
                                                                z.znIndex = Int32.Parse(zone_num);
                                                                z.znDesc = desc;
                                                                lstRgbZoneInfos.Add(z);
                                                            }

                                                            // Only ltype "3" and "4" set pin bits; any other
                                                            // value contributes just its zone description.
                                                            switch (ledTypeVal)
                                                            {
                                                                case "3":
                                                                    {
                                                                        // Explicit pin_num 0, 1 and 2 map to bits 0x01, 0x02
                                                                        // and 0x10. Each bit is added only when it is clear,
                                                                        // so a repeated pin can't carry into the next bit.
                                                                        if (pinNum != "")
                                                                        { //assigned pin number
                                                                            switch (pinNum)
                                                                            {
                                                                                case "0":
                                                                                    {
                                                                                        if ((type_3p & 0x01) == 0)
                                                                                            type_3p += 0x01;
                                                                                        break;
                                                                                    }
                                                                                case "1":
                                                                                    {
                                                                                        if ((type_3p & 0x02) == 0)
                                                                                            type_3p += 0x02;
                                                                                        break;
                                                                                    }
                                                                                case "2":
                                                                                    {
                                                                                        if ((type_3p & 0x10) == 0)//16 == 0x10
                                                                                            type_3p += 0x10;
                                                                                        break;
                                                                                    }
                                                                            }
                                                                        }
                                                                        else
                                                                        { //not assigned pin
                                                                            // Without pin_num, the first record takes 0x01, the
                                                                            // second 0x02 and the third 0x10. Records after the
                                                                            // third add nothing.
                                                                            if (idx_t3p == 0)
                                                                            {
                                                                                type_3p += 0x01;
                                                                                idx_t3p++;
                                                                            }
                                                                            else if (idx_t3p == 1)
                                                                            {
                                                                                type_3p += 0x02;
                                                                                idx_t3p++;
                                                                            }
                                                                            else if (idx_t3p == 2)
                                                                            {
                                                                                type_3p += 0x10;
                                                                                idx_t3p++;
                                                                            }
                                                                        }

                                                                        break;
                                                                    }
                                                                case "4":
                                                                    {
                                                                        if (pinNum != "")
                                                                        {
                                                                            switch (pinNum)
                                                                            {
                                                                                case "0":
                                                                                    {
                                                                                        // With bSuppGen2Strip, pin 0 sets 0x10_0000 for
                                                                                        // IT5701 and 0x80 for every other controller;
                                                                                        // without it, pin 0 sets 0x04.
                                                                                        if (bSuppGen2Strip)
                                                                                        {
                                                                                            if (LedCtrlBy == LED_CTRL_BY.IT5701)
                                                                                            {
                                                                                                int ph_btm = 1;
                                                                                                if (ph_para != "")
                                                                                                    ph_btm = Int32.Parse(ph_para);

                                                                                                // Inside a switch, continue applies to the enclosing
                                                                                                // foreach, so a ph_para other than 1 skips the rest
                                                                                                // of this record and moves to the next pin record.
                                                                                                if (ph_btm != 1)
                                                                                                    continue;

                                                                                                if ((type_4p & 0x10_0000) == 0)
                                                                                                    type_4p |= 0x10_0000;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if ((type_4p & 0x80) == 0)
                                                                                                    type_4p |= 0x80;
                                                                                            }
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if ((type_4p & 0x04) == 0)
                                                                                                type_4p += 0x04;
                                                                                        }
                                                                                        break;
                                                                                    }
                                                                                case "1":
                                                                                    {
                                                                                        // Pin 1 sets 0x100 with bSuppGen2Strip and 0x08
                                                                                        // without it.
                                                                                        if (bSuppGen2Strip)
                                                                                        {
                                                                                            if ((type_4p & 0x100) == 0)
                                                                                                type_4p |= 0x100;
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if ((type_4p & 0x08) == 0)
                                                                                                type_4p += 0x08;
                                                                                        }
                                                                                        break;
                                                                                    }
                                                                                case "2":
                                                                                    {
                                                                                        // Pins 2 and 3 set 0x20 and 0x40 whether or not
                                                                                        // bSuppGen2Strip is set.
                                                                                        if ((type_4p & 0x20) == 0)
                                                                                            type_4p += 0x20;
                                                                                        break;
                                                                                    }
                                                                                case "3":
                                                                                    {
                                                                                        if ((type_4p & 0x40) == 0)
                                                                                            type_4p += 0x40;
                                                                                        break;
                                                                                    }
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // Unnumbered 4-pin records take 0x04 and then 0x08,
                                                                            // ignore bSuppGen2Strip, and add nothing from the
                                                                            // third record on.
                                                                            if (idx_t4p == 0)
                                                                            {
                                                                                type_4p += 0x04;
                                                                                idx_t4p++;
                                                                            }
                                                                            else if (idx_t4p == 1)
                                                                            {
                                                                                type_4p += 0x08;
                                                                                idx_t4p++;
                                                                            }
                                                                        }

                                                                        break;
                                                                    }
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            // A failure in one pin record is logged and the loop
                                                            // continues, so the masks keep the bits from the
                                                            // records already read.
                                                            LogFile.wrLog("[ex476]: ParseCfgXml(), " + e.Message, false);
                                                        }
                                                    }

                                                    // Unless both 0x01 and 0x02 are set, they are folded
                                                    // into one flag: 0x1_0000 when only 0x01 is present,
                                                    // and 0x2_0000 otherwise, including when neither is
                                                    // set. For example, 0x11 becomes 0x1_0010.
                                                    if ((type_3p & 0x03) != 0x03)
                                                    {
                                                        if ((type_3p & 0x01) > 0)
                                                        {
                                                            type_3p &= ~0x03;
                                                            type_3p |= 0x1_0000;
                                                        }
                                                        else
                                                        {
                                                            type_3p &= ~0x03;
                                                            type_3p |= 0x2_0000;
                                                        }
                                                    }

                                                    // Without bSuppGen2Strip, 0x04 and 0x08 are folded
                                                    // the same way: 0x04 alone becomes 0x4_0000, and
                                                    // 0x08 alone or neither becomes 0x8_0000. Gen2 masks
                                                    // are never folded.
                                                    if (!bSuppGen2Strip && (type_4p & 0x0C) != 0x0C)
                                                    {
                                                        if ((type_4p & 0x04) > 0)
                                                        {
                                                            type_4p &= ~0x0C;
                                                            type_4p |= 0x4_0000;
                                                        }
                                                        else
                                                        {
                                                            type_4p &= ~0x0C;
                                                            type_4p |= 0x8_0000;
                                                        }
                                                    }

                                                    // The two masks use disjoint bits, so the sum equals
                                                    // a bitwise OR; for example, 3-pin 0x03 plus 4-pin
                                                    // 0x0C gives 0x0F.
                                                    iPinCfg = type_4p + type_3p;
                                                    return;
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                LogFile.wrLog("[ex477]: ParseCfgXml(), " + e.Message, false);
                                            }
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    LogFile.wrLog("[ex445]: ParseCfgXml(), " + e.Message, false);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogFile.wrLog("[ex146]: ParseCfgXml(), " + e.Message, false);
                    }
                }
            }
        }

        /// <summary>
        /// For each saved setting in marquee mode whose layout record at the same index is TYPE_4P,
        /// sets one bit of gen2_init_scan_flag chosen by mapTo. Bits are only ever ORed in, never
        /// cleared here. The loop indexes lstLayout with the same i as lstParam, so it needs
        /// lstLayout to have at least lstParam.Count entries.
        /// </summary>
        private void ChkGen2InitScan()
        {
            for (int i = 0; i < lstParam.Count; i++)
            {
                if (lstParam[i].ledMode == (int)LIGHT_MODE.LED_MARQUEE &&
                    lstLayout[i].led_type == (int)LED_TYPE.TYPE_4P)
                {
                    // mapTo 5 to 9 select bits 0x01 to 0x10 in order, so mapTo 7 sets 0x04. Any
                    // other mapTo sets no bit.
                    switch (lstLayout[i].mapTo)
                    {
                        case 5: gen2_init_scan_flag |= 0x01; break;
                        case 6: gen2_init_scan_flag |= 0x02; break;
                        case 7: gen2_init_scan_flag |= 0x04; break;
                        case 8: gen2_init_scan_flag |= 0x08; break;
                        case 9: gen2_init_scan_flag |= 0x10; break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets one attribute on the node selected by the XPath sNode and saves the file in place,
        /// using usdata2Xml if it exists and CfgXml otherwise. The attribute must already exist: a
        /// missing node or attribute makes the assignment throw, which is logged and returns false,
        /// and nothing new is created. It also returns false when neither file exists.
        /// </summary>
        private bool SetXmlAttrVal(string sNode, string AttrName, string sVal)
        {
            bool rc = true;
            XmlDocument docXml = new XmlDocument();
            string curFile = "";
            curFile = File.Exists(usdata2Xml) ? usdata2Xml : CfgXml;

            if (!File.Exists(curFile))
                return false;

            try
            {
                docXml.Load(curFile);
                docXml.SelectSingleNode(sNode).Attributes[AttrName].Value = sVal;
                docXml.Save(curFile);
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex579]: SetXmlAttrVal(), " + e.Message, false);
                rc = false;
            }

            return rc;
        }

        /// <summary>
        /// Writes lstParam back to the same file ParseUsdata2Xml reads, pairing the i-th lights
        /// child with lstParam[i] by position rather than by its idx attribute. Writing stops after
        /// lstParam.Count nodes, and any extra nodes are left unchanged. Save runs only after the
        /// loop, so an exception such as a missing attribute leaves the file untouched.
        /// </summary>
        private void SaveUsdata2Xml()
        {
            string curFile = usdata2Xml;
            XmlDocument docXml = new XmlDocument();
            int idx = 0;

            if (!File.Exists(usdata2Xml))
            {
                if (File.Exists(CfgXml))
                    curFile = CfgXml;
                else
                    return;
            }

            try
            {
                docXml.Load(curFile);
                foreach (XmlNode xNode in docXml.SelectSingleNode("html/lights").ChildNodes)
                {
                    if (idx >= lstParam.Count)
                        break;

                    int md = lstParam[idx].ledMode;
                    xNode.Attributes["mode"].Value = md.ToString();
                    // X8 writes eight uppercase hex digits, so 16711680 becomes "00FF0000" and
                    // negative values appear in two's complement. This round-trips with the hex
                    // parse on load.
                    xNode.Attributes["color0"].Value = lstParam[idx].ledColor0.ToString("X8");

                    // color1 and color2 are written only in dual-flash mode; in every other mode
                    // the file keeps their old values.
                    if (md == (int)LIGHT_MODE.LED_DFLASH)
                    {
                        xNode.Attributes["color1"].Value = lstParam[idx].ledColor1.ToString("X8");
                        xNode.Attributes["color2"].Value = lstParam[idx].ledColor2.ToString("X8");
                    }

                    xNode.Attributes["sp"].Value = lstParam[idx].spLv.ToString();
                    xNode.Attributes["bri"].Value = lstParam[idx].briLv.ToString();
                    idx++;
                }
                docXml.Save(curFile);
            }
            catch (Exception e)
            {
                LogFile.wrLog("[ex5789]: SaveUsdata2Xml(), " + e.Message, false);
            }
        }

        /// <summary>
        /// Opens a fixed subkey of HKEY_LOCAL_MACHINE for writing and reads ValName into obj, with
        /// 0 as the default when the value is absent. It returns 0 on success, and
        /// ERROR_INVALID_OPERATION with obj set to 0 when the key is missing or any exception
        /// occurs. The key is opened writable, so the call needs rights to write that key.
        /// </summary>
        private uint GetRegVal(string ValName, ref object obj)
        {
            uint rc = 0;
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine;
            string sRegName = @"SOFTWARE\NORRANO\AppCenter\ApInfo\RGBFusion";

            try
            {
                regKey = regKey.OpenSubKey(sRegName, true);
                if (regKey != null)
                {
                    obj = regKey.GetValue(ValName, 0);
                    // When IsFirstRun reads 1, it is reset to 0 so later calls read 0, while this
                    // call still returns 1 in obj. A value that isn't stored as an integer makes
                    // the cast throw, and the catch then replaces obj with 0.
                    if (ValName == "IsFirstRun" && (int)obj == 1)
                        regKey.SetValue("IsFirstRun", 0);
                }
                else
                {
                    obj = 0;
                    rc = ERROR_INVALID_OPERATION;
                }
            }
            catch (Exception e)
            {
                obj = 0;
                rc = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex337]: GetRegVal(), " + e.Message, false);
            }
            finally
            {
                // This closes whichever key regKey holds at that point, normally the subkey opened
                // above.
                if (regKey != null)
                    regKey.Close();
            }

            return rc;
        }

        /// <summary>
        /// Stores regVal under ValName in the same subkey; an int argument is written as a DWORD.
        /// The key is not created if missing, and both that case and any exception return
        /// ERROR_INVALID_OPERATION.
        /// </summary>
        private uint SetRegVal(string ValName, int regVal)
        {
            uint rc = 0;
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine;
            string sRegName = @"SOFTWARE\NORRANO\AppCenter\ApInfo\RGBFusion";

            try
            {
                regKey = regKey.OpenSubKey(sRegName, true);
                if (regKey != null)
                    regKey.SetValue(ValName, regVal);
                else
                    rc = ERROR_INVALID_OPERATION;
            }
            catch (Exception e)
            {
                rc = ERROR_INVALID_OPERATION;
                LogFile.wrLog("[ex438]: SetRegVal(), " + e.Message, false);
            }
            finally
            {
                if (regKey != null)
                    regKey.Close();
            }

            return rc;
        }

        /// <summary>
        /// Passes vid, pid, devUp, report_id and MyReportLength to InvkGHidApi.ConnectDevice and
        /// returns its count. A positive count replaces cdevlist with an array of that size, fills
        /// it from GetConnectedList and logs the report lengths; a count of zero or less leaves
        /// cdevlist as it was.
        /// </summary>
        private int connect_to_mcu(ushort vid, ushort pid, ushort devUp, ushort report_id)
        {
            int cnt = 0;

            cnt = InvkGHidApi.ConnectDevice(vid, pid, devUp, report_id, MyReportLength);
            if (cnt > 0)
            {
                cdevlist = new Connected_Devices[cnt];
                InvkGHidApi.GetConnectedList(vid, pid, cdevlist);
                for (int i = 0; i < cnt; i++)
                {
                    // MyReportLength is indexed from 0 to cnt-1, so it must hold at least as many
                    // entries as devices reported.
                    LogFile.wrLog($"[msg_183]: Device:{ i }, FeatureLength = { MyReportLength[i].FeatureLength }, InputReportByteLength = { MyReportLength[i].InputReportLength }, OutputReportByteLength = { MyReportLength[i].OutputReportLength }", false);
                }
            }

            return cnt;
        }

        /// <summary>
        /// Makes up to three attempts to connect the controller chosen by LedCtrlBy. IT5702 and
        /// IT5701 share one product id, and IT8297 and IT8297BX share another. Any other LedCtrlBy
        /// value makes no call, so DevsCount keeps its earlier value.
        /// </summary>
        private void ConnectMCU()
        {
            for (int i = 0; i < 3; i++)
            {
                switch (LedCtrlBy)
                {
                    case LED_CTRL_BY.IT5711: DevsCount = connect_to_mcu(0x048D, 0x5711, 0xFF89, 0xCC); break;
                    case LED_CTRL_BY.IT5702:
                    case LED_CTRL_BY.IT5701: DevsCount = connect_to_mcu(0x048D, 0x5702, 0xFF89, 0xCC); break;
                    case LED_CTRL_BY.IT82950: DevsCount = connect_to_mcu(0x048D, 0x8950, 0xFF89, 0xCC); break;
                    case LED_CTRL_BY.IT8297:
                    case LED_CTRL_BY.IT8297BX: DevsCount = connect_to_mcu(0x048D, 0x8297, 0xFF89, 0xCC); break;
                }

                // Every device reported on USB_BUS becomes an MCU_8297 in coll97. The loop stops
                // once coll97 holds at least one MCU; otherwise it tries again, and coll97 is not
                // cleared between attempts.
                if (DevsCount >= 1)
                {
                    // The collection's path is set before any MCU is added.
                    coll97.mCurrentPath = CurrentPath1;
                    foreach (Connected_Devices cdev in cdevlist)
                    {
                        LogFile.wrLog($"[msg_526]: cdev.device = {cdev.device}", false);
                        if (cdev.device == McuOnDevice.USB_BUS)
                        {
                            MCU_8297 m;
                            // Controllers ordered after IT5701 in the enum also pass LedCtrlBy to
                            // the constructor, so the choice depends on enum declaration order.
                            if (LedCtrlBy > LED_CTRL_BY.IT5701)
                                m = new MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4, MB_Id, CurrentPath1, modelName, LedCtrlBy);
                            else
                                m = new MCU_8297(cdev.devNum, MyReportLength[cdev.devNum].FeatureLength, LedIdv4, MB_Id, CurrentPath1, modelName);

                            coll97.Add(m);
                        }
                    }

                    if (coll97.McuCount > 0)
                        break;
                }
            }
        }

    }
}
