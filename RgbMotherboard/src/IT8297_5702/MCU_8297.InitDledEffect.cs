/*
 * Builds the per-strip frame data for one addressable LED strip effect on the controller.
 * Init_DLED_Effect first sizes the chosen strip from its argb20Obj buffer and resets that strip's
 * display, wave and scene buffers. It then branches on the mode: the two static modes only prime
 * the strip's wave object and call CopyWaveData, while every other mode reads one scenario node
 * from the embedded Scenario.xml resource. Each scenario string is decoded, two characters per
 * LED, into a color template for one LED group. That template is reversed when iDirection is
 * non-zero, tiled across the whole strip and appended as one frame to that strip's lstDLedScene
 * list.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Xml;
using RgbCommon;
using static RgbMotherboard.MemInstanceNum;

namespace RgbMotherboard.IT8297_5702
{
    internal partial class MCU_8297
    {
        /// <summary>
        /// Returns 0 when the wave data or frames were prepared and
        /// MemInstanceNum.ERROR_INVALID_OPERATION on the failures it detects. For the selected
        /// strip it writes these fields: the LED count, the data byte count, the times/iLed pair,
        /// the display and wave buffers and the scene list. bColorToMonoc is reset once the strip
        /// check passes. group_led_count, out_times and led_remainder are overwritten only by the
        /// scenario modes, whichever strip is chosen, so they always describe the last strip set up
        /// with a scenario mode.
        /// </summary>
        uint Init_DLED_Effect(LED_Strip _strip, LMode_8297 _LMode, int _Brightness, myColorObj fgColor, myColorObj bgColor)
        {
            // Stays 0 unless the XML read throws. The early rejections return the error code
            // directly and do not go through this variable.
            uint result = 0;

            // iLedNum is the LED count of the selected strip and strip_max_bytes is its byte
            // length at three bytes per LED. The first switch sets both, and every frame built at
            // the end is sized and filled from them.
            int iLedNum = 0, strip_max_bytes = 0;
            // SingleColor is false here and nothing in this method changes it, so the
            // template-building branch runs for every scenario string.
            bool SingleColor = false;
            // Holds the XPath of the scenario node for the requested mode. It stays empty for the
            // two static modes, which never read the XML.
            string l_mode = "";
            // The reader settings and the document are created for every call but are used only by
            // the scenario modes, inside the try block below.
            System.Xml.XmlReaderSettings settings = new XmlReaderSettings();
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

            // LedScenario receives the content attribute of each child of the selected scenario
            // node, in document order, and each string becomes one frame. template_scene holds the
            // decoded colors of one LED group and is reused for every string.
            List<string> LedScenario = new List<string>();
            List<myColorObj> template_scene = new List<myColorObj>();

            // First switch: derive the selected strip's LED count and replace all of its per-strip
            // buffers before any mode-specific work is done.
            switch (_strip)
            {
                // Strip_0 uses argb20Obj0, the STRIP0_* fields and the pair times1/iLed1. Each
                // later strip follows the same pattern, with the times/iLed suffix one higher than
                // the strip index.
                case LED_Strip.Strip_0:
                    // Only a non-empty buffer updates the LED count. Integer division by three
                    // drops a partial LED, so a 2-byte buffer gives 0 LEDs and a 0-byte buffer
                    // keeps whatever count the field already held.
                    if (argb20Obj0.GetBufferSize() > 0)
                        this.STRIP0_MAX_LED_COUNT = (uint)(argb20Obj0.GetBufferSize() / 3);

                    // A count below one rejects the call; at this point nothing has been cleared
                    // or reallocated for the strip yet.
                    if (STRIP0_MAX_LED_COUNT < 1)
                    {
                        return MemInstanceNum.ERROR_INVALID_OPERATION;
                    }
                    // Old frames are dropped before new ones are built. A call that fails later in
                    // the method therefore leaves this strip with an empty scene list.
                    if (lstDLedScene0.Count > 0)
                        this.lstDLedScene0.Clear();


                    // The byte length is recomputed from the LED count, which keeps
                    // STRIP0_MAX_DATA_BYTES a multiple of three even when the argb20Obj buffer
                    // size is not. For example, a 181-byte buffer gives 60 LEDs and 180 data
                    // bytes.
                    iLedNum = (int)STRIP0_MAX_LED_COUNT;
                    this.STRIP0_MAX_DATA_BYTES = iLedNum * 3;
                    strip_max_bytes = STRIP0_MAX_DATA_BYTES;

                    // Splits the strip's byte length into whole 57-byte chunks and a remainder.
                    // With 60 LEDs the strip has 180 bytes, so times1 = 3 and iLed1 = 180 - 171 =
                    // 9.
                    times1 = STRIP0_MAX_DATA_BYTES / 57;
                    iLed1 = STRIP0_MAX_DATA_BYTES % 57;

                    // New zero-filled arrays of exactly the strip's byte length replace the
                    // previous display and wave buffers every time the size check passes.
                    strip0_display_buff = new byte[STRIP0_MAX_DATA_BYTES];
                    strip0_wave_buff = new byte[STRIP0_MAX_DATA_BYTES];

                    break;
                // Strip_1 mirrors Strip_0, using argb20Obj1, the STRIP1_* fields, times2/iLed2 and
                // the strip1 buffers.
                case LED_Strip.Strip_1:
                    // A buffer of one or two bytes yields 0 here and fails the check below. An
                    // empty buffer keeps the earlier STRIP1_MAX_LED_COUNT.
                    if (argb20Obj1.GetBufferSize() > 0)
                        this.STRIP1_MAX_LED_COUNT = (uint)(argb20Obj1.GetBufferSize() / 3);

                    // This is the same rule as for Strip_0: fewer than one LED rejects the call
                    // before any field of this strip is touched.
                    if (STRIP1_MAX_LED_COUNT < 1)
                    {
                        return MemInstanceNum.ERROR_INVALID_OPERATION;
                    }
                    // Clearing here means lstDLedScene1 holds only the frames built by this call
                    // once the method finishes.
                    if (lstDLedScene1.Count > 0)
                        this.lstDLedScene1.Clear();


                    // iLedNum and strip_max_bytes take this strip's values for the later tiling
                    // and frame size.
                    iLedNum = (int)STRIP1_MAX_LED_COUNT;
                    this.STRIP1_MAX_DATA_BYTES = iLedNum * 3;
                    strip_max_bytes = STRIP1_MAX_DATA_BYTES;

                    // times2/iLed2 carry this strip's 57-byte chunk count and leftover bytes. With
                    // 30 LEDs there are 90 bytes, so times2 = 1 and iLed2 = 33.
                    times2 = STRIP1_MAX_DATA_BYTES / 57;
                    iLed2 = STRIP1_MAX_DATA_BYTES % 57;

                    // These arrays are sized exactly to STRIP1_MAX_DATA_BYTES and start zeroed.
                    strip1_display_buff = new byte[STRIP1_MAX_DATA_BYTES];
                    strip1_wave_buff = new byte[STRIP1_MAX_DATA_BYTES];

                    break;
                // Strip_2 follows the same steps with argb20Obj2, the STRIP2_* fields,
                // times3/iLed3 and the strip2 buffers.
                case LED_Strip.Strip_2:
                    if (argb20Obj2.GetBufferSize() > 0)
                        this.STRIP2_MAX_LED_COUNT = (uint)(argb20Obj2.GetBufferSize() / 3);

                    // Rejects a strip whose current count is 0, whether that count came from a
                    // short buffer or was never set.
                    if (STRIP2_MAX_LED_COUNT < 1)
                    {
                        return MemInstanceNum.ERROR_INVALID_OPERATION;
                    }
                    // The previous frames for Strip_2 are discarded before new ones are built.
                    if (lstDLedScene2.Count > 0)
                        this.lstDLedScene2.Clear();


                    // The LED count is copied into the shared locals that the scenario tiling
                    // uses.
                    iLedNum = (int)STRIP2_MAX_LED_COUNT;
                    this.STRIP2_MAX_DATA_BYTES = iLedNum * 3;
                    strip_max_bytes = STRIP2_MAX_DATA_BYTES;

                    // Worked example: 100 LEDs give 300 bytes, so times3 = 5 (285 bytes) and iLed3
                    // = 15.
                    times3 = STRIP2_MAX_DATA_BYTES / 57;
                    iLed3 = STRIP2_MAX_DATA_BYTES % 57;

                    // The display and wave buffers for Strip_2 are reallocated at the new size.
                    strip2_display_buff = new byte[STRIP2_MAX_DATA_BYTES];
                    strip2_wave_buff = new byte[STRIP2_MAX_DATA_BYTES];

                    break;
                // Strip_3 uses argb20Obj3, the STRIP3_* fields, times4/iLed4 and the strip3
                // buffers.
                case LED_Strip.Strip_3:
                    if (argb20Obj3.GetBufferSize() > 0)
                        this.STRIP3_MAX_LED_COUNT = (uint)(argb20Obj3.GetBufferSize() / 3);

                    // Fewer than one LED rejects the call for Strip_3.
                    if (STRIP3_MAX_LED_COUNT < 1)
                    {
                        return MemInstanceNum.ERROR_INVALID_OPERATION;
                    }
                    // Discards the previous Strip_3 frames.
                    if (lstDLedScene3.Count > 0)
                        this.lstDLedScene3.Clear();


                    // Feeds this strip's LED count into iLedNum, which the group tiling below
                    // divides.
                    iLedNum = (int)STRIP3_MAX_LED_COUNT;
                    this.STRIP3_MAX_DATA_BYTES = iLedNum * 3;
                    strip_max_bytes = STRIP3_MAX_DATA_BYTES;

                    // Worked example: 19 LEDs give 57 bytes, so times4 = 1 and iLed4 = 0.
                    times4 = STRIP3_MAX_DATA_BYTES / 57;
                    iLed4 = STRIP3_MAX_DATA_BYTES % 57;

                    // Strip_3's buffers are reallocated at STRIP3_MAX_DATA_BYTES.
                    strip3_display_buff = new byte[STRIP3_MAX_DATA_BYTES];
                    strip3_wave_buff = new byte[STRIP3_MAX_DATA_BYTES];

                    break;
                // Strip_4 uses argb20Obj4, the STRIP4_* fields, times5/iLed5 and the strip4
                // buffers.
                case LED_Strip.Strip_4:
                    if (argb20Obj4.GetBufferSize() > 0)
                        this.STRIP4_MAX_LED_COUNT = (uint)(argb20Obj4.GetBufferSize() / 3);

                    // Fewer than one LED rejects the call for Strip_4.
                    if (STRIP4_MAX_LED_COUNT < 1)
                    {
                        return MemInstanceNum.ERROR_INVALID_OPERATION;
                    }
                    // Discards the previous Strip_4 frames.
                    if (lstDLedScene4.Count > 0)
                        this.lstDLedScene4.Clear();


                    // Sets the shared locals from Strip_4's LED count.
                    iLedNum = (int)STRIP4_MAX_LED_COUNT;
                    this.STRIP4_MAX_DATA_BYTES = iLedNum * 3;
                    strip_max_bytes = STRIP4_MAX_DATA_BYTES;

                    // Worked example: 10 LEDs give 30 bytes, so times5 = 0 and iLed5 = 30, meaning
                    // the whole strip fits inside one partial chunk.
                    times5 = STRIP4_MAX_DATA_BYTES / 57;
                    iLed5 = STRIP4_MAX_DATA_BYTES % 57;

                    // Strip_4's buffers are reallocated at STRIP4_MAX_DATA_BYTES.
                    strip4_display_buff = new byte[STRIP4_MAX_DATA_BYTES];
                    strip4_wave_buff = new byte[STRIP4_MAX_DATA_BYTES];

                    break;
                // Any other strip value is rejected before any field is read or written.
                default:
                    return MemInstanceNum.ERROR_INVALID_OPERATION;
            }

            // Reset on every call so that an earlier Mono mode does not carry over into the next
            // effect. Only the two Mono modes below set it again.
            bColorToMonoc = false;

            // Second switch: the static modes prepare wave data immediately, while the animated
            // modes only choose which scenario node to read.
            switch (_LMode)
            {
                // Static on works for all five strips. Each strip's wave object gets the
                // brightness, that strip's speed level, the value 1 and that strip's calibration
                // object, and CopyWaveData is then called for the same strip.
                case LMode_8297.DStaticOn:
                    switch (_strip)
                    {
                        case LED_Strip.Strip_0:
                            DStrip0_WavObj.Init_Data(_Brightness, this.strip0_speed_lv, 1, this.Cal_For_DStrip0);
                            // SEL_DSTRIP values start at S1, so Strip_0 pairs with S1 and Strip_4
                            // with S5.
                            CopyWaveData(SEL_DSTRIP.S1);
                            break;
                        case LED_Strip.Strip_1:
                            DStrip1_WavObj.Init_Data(_Brightness, this.strip1_speed_lv, 1, this.Cal_For_DStrip1);
                            CopyWaveData(SEL_DSTRIP.S2);
                            break;
                        case LED_Strip.Strip_2:
                            DStrip2_WavObj.Init_Data(_Brightness, this.strip2_speed_lv, 1, this.Cal_For_DStrip2);
                            CopyWaveData(SEL_DSTRIP.S3);
                            break;
                        case LED_Strip.Strip_3:
                            DStrip3_WavObj.Init_Data(_Brightness, this.strip3_speed_lv, 1, this.Cal_For_DStrip3);
                            CopyWaveData(SEL_DSTRIP.S4);
                            break;
                        case LED_Strip.Strip_4:
                            DStrip4_WavObj.Init_Data(_Brightness, this.strip4_speed_lv, 1, this.Cal_For_DStrip4);
                            CopyWaveData(SEL_DSTRIP.S5);
                            break;
                        // The first switch has already returned for any other strip value, so only
                        // the five listed cases get this far.
                        default:
                            return MemInstanceNum.ERROR_INVALID_OPERATION;
                    }
                    break;
                // Static off is accepted only for Strip_1 and then does the same wave setup as
                // static on for that strip.
                case LMode_8297.DStaticOff:
                    if (_strip == LED_Strip.Strip_1)
                    {
                        DStrip1_WavObj.Init_Data(_Brightness, this.strip1_speed_lv, 1, this.Cal_For_DStrip1);
                        CopyWaveData(SEL_DSTRIP.S2);
                    }
                    else
                    {
                        // For every other strip the call fails here, after the first switch has
                        // already cleared that strip's scene list and replaced its buffers.
                        return MemInstanceNum.ERROR_INVALID_OPERATION;
                    }
                    break;
                // Each animated mode selects one child of the scenario root in Scenario.xml. The
                // path is resolved by SelectSingleNode against the loaded document.
                case LMode_8297.DStarSlide:
                    l_mode = "scenario/mode_B_star_slide";
                    break;
                case LMode_8297.DMeteor:
                    l_mode = "scenario/mode_D_meteor";
                    break;
                case LMode_8297.DShaking:
                    l_mode = "scenario/mode_E_shaking";
                    break;
                case LMode_8297.DRecover:
                    l_mode = "scenario/mode_F_recover";
                    break;
                case LMode_8297.DDoubleMeteor:
                    l_mode = "scenario/mode_G_double_meteor";
                    break;
                case LMode_8297.DColorStack:
                    l_mode = "scenario/mode_H_color_stack";
                    break;
                // The Mono variant reuses the color stack node and only sets bColorToMonoc. That
                // flag makes every palette digit 0 to 6 in the strings resolve to the foreground
                // color.
                case LMode_8297.DColorStackMono:
                    l_mode = "scenario/mode_H_color_stack";
                    bColorToMonoc = true;
                    break;
                case LMode_8297.DColorFlush:
                    l_mode = "scenario/mode_J_color_rain";
                    break;
                // Likewise, color flush mono reads the same node as color flush, with the digits
                // turned into the foreground color.
                case LMode_8297.DColorFlushMono:
                    l_mode = "scenario/mode_J_color_rain";
                    bColorToMonoc = true;
                    break;
                // Tri-color is the only mode in which digits 0 to 2 read from lstTriColor instead
                // of the strip's rainbow list.
                case LMode_8297.DTriColor:
                    l_mode = "scenario/mode_K_tri_color";
                    break;
                // Unknown modes fail after the strip's buffers have already been reset.
                default:
                    return MemInstanceNum.ERROR_INVALID_OPERATION;
            }

            // Third switch: only the scenario modes load the XML and compute the group tiling. The
            // static modes skip it, so LedScenario stays empty, no frames are built and the method
            // returns 0.
            switch (_LMode)
            {
                case LMode_8297.DStaticOn:
                    break;
                case LMode_8297.DStaticOff:
                    break;
                default:
                    try
                    {
                        // 將資料夾名稱與檔名結合成 ResourceName 
                        var resourceName = "RgbMotherboard.xmlFiles." + "Scenario.xml";

                        // If no resource with that name exists, GetManifestResourceStream returns
                        // null and the StreamReader constructor throws, and the catch below
                        // handles it.
                        System.IO.StreamReader sr = new System.IO.StreamReader(_assembly.GetManifestResourceStream(resourceName));
                        settings.IgnoreComments = true; // 忽略註解
                        // CloseInput makes disposing the XmlReader at the end of the using block
                        // also close the StreamReader and the resource stream.
                        settings.CloseInput = true;
                        using (XmlReader reader = XmlReader.Create(sr, settings))
                        {
                            doc.Load(reader);

                            XmlNode queryENode;

                            // SelectSingleNode returns null when the path is absent. The cast then
                            // yields null and the GetAttribute call below throws, which the catch
                            // records.
                            queryENode = doc.SelectSingleNode(l_mode);
                            XmlElement elem = (XmlElement)queryENode;

                            // 讀取 屬性
                            string GroupCount = elem.GetAttribute("group_led_count");
                            // group_led_count is the number of LEDs that one scenario string
                            // describes. int.Parse throws on a missing or non-numeric attribute,
                            // and that is also caught below.
                            this.group_led_count = int.Parse(GroupCount);
                            // 讀取 子屬性
                            foreach (XmlNode n in queryENode.ChildNodes)
                            {
                                // Every child must be an element, because the cast throws for any
                                // other node kind. IgnoreComments keeps XML comments out of
                                // ChildNodes.
                                string content = ((XmlElement)n).GetAttribute("content");
                                LedScenario.Add(content);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is recorded in result and logged, but the method carries on.
                        // Any strings read before the exception are still turned into frames.
                        result = MemInstanceNum.ERROR_INVALID_OPERATION;
                        LogFile.wrLog("[ex542]: Get_LED_Scenario(), " + ex.Message);
                    }

                    // A group size of 0 would make the division below throw. group_led_count is a
                    // field, so this check sees the value from the parse above or, if the parse
                    // did not complete, the value left by an earlier call.
                    if (group_led_count < 1)
                    {
                        return MemInstanceNum.ERROR_INVALID_OPERATION;
                    }

                    // out_times is the number of whole groups and led_remainder is the number of
                    // LEDs left over. For example, 60 LEDs with a group of 8 give 7 full groups
                    // and 4 remaining LEDs.
                    this.out_times = iLedNum / group_led_count;
                    this.led_remainder = iLedNum % group_led_count;
                    break;
            }

            // Each scenario string becomes one frame appended to the strip's scene list, so the
            // frames follow the order of the child nodes.
            foreach (var strS in LedScenario)
            {
                int first = 0, second = 0, k = 0, l = 0, iPre = 0;
                // A local copy of the group size bounds the decoding loop for this string.
                int g_led_count = group_led_count;
                string str = "";

                // Cleared for each string, because the same list collects the colors of every
                // frame in turn.
                template_scene.Clear();

                if (!SingleColor)
                {
                    // create Template scene of one Group
                    for (second = 0; second < g_led_count; first += 2, second++)
                    {
                        // Each LED takes two characters, so a string needs at least 2 *
                        // group_led_count characters. A shorter string makes Substring throw
                        // outside the try block and ends the method with that exception. For a
                        // group of 4, "f-g-0-1-" gives foreground, background, palette 0 and
                        // palette 1.
                        str = strS.Substring(first, 2);
                        // c1 picks the color source and c2 is an optional digit. When c2 is a
                        // digit, a new myColorObj is built from that color with the digit and the
                        // strip's calibration; otherwise the source object itself is added.
                        char c1 = str[0];
                        char c2 = str[1];

                        // A c1 outside f, g and 0 to 6 matches no case and adds nothing. The
                        // template then ends up shorter than the group, which leaves the tail of
                        // each tiled group zero.
                        switch (c1)
                        {
                            // 'f' takes the caller's foreground color.
                            case 'f':
                                if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                {
                                    // char.GetNumericValue of an ASCII digit gives 0 to 9, so iPre
                                    // is always in that range here.
                                    iPre = (int)char.GetNumericValue(c2);
                                    // The nested conditional picks Cal_For_DStrip1 to 4 for the
                                    // matching strip and falls back to Cal_For_DStrip0, which
                                    // covers Strip_0, the only other strip that can reach this
                                    // point.
                                    myColorObj obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, _strip == LED_Strip.Strip_1 ? Cal_For_DStrip1 : _strip == LED_Strip.Strip_2 ? Cal_For_DStrip2 : _strip == LED_Strip.Strip_3 ? Cal_For_DStrip3 : _strip == LED_Strip.Strip_4 ? Cal_For_DStrip4 : Cal_For_DStrip0);
                                    template_scene.Add(obj);
                                }
                                else
                                {
                                    // Without a digit, the caller's fgColor instance itself is
                                    // added, so every such LED in the frame refers to the same
                                    // object.
                                    template_scene.Add(fgColor);
                                }
                                break;
                            // 'g' follows the same two-character rule with the caller's background
                            // color.
                            case 'g':
                                if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                {
                                    iPre = (int)char.GetNumericValue(c2);
                                    // The calibration is chosen by the same strip conditional as
                                    // the foreground case.
                                    myColorObj obj = new myColorObj(bgColor.R, bgColor.G, bgColor.B, iPre, _strip == LED_Strip.Strip_1 ? Cal_For_DStrip1 : _strip == LED_Strip.Strip_2 ? Cal_For_DStrip2 : _strip == LED_Strip.Strip_3 ? Cal_For_DStrip3 : _strip == LED_Strip.Strip_4 ? Cal_For_DStrip4 : Cal_For_DStrip0);
                                    template_scene.Add(obj);
                                }
                                else
                                {
                                    // Without a digit, the bgColor instance is shared by every
                                    // such LED.
                                    template_scene.Add(bgColor);
                                }
                                break;
                            // Digits 0 to 6 index a palette. In mono mode every digit maps to
                            // fgColor; otherwise 0 to 2 read lstTriColor in tri-color mode and the
                            // strip's lstRainbow list in every other mode.
                            case '0':
                                if (bColorToMonoc)
                                {
                                    // The mono path ignores the palette index and uses the
                                    // foreground color, keeping only the per-LED digit and the
                                    // strip's calibration.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        // obj stays null only for a strip value outside the five
                                        // cases, which the first switch has already rejected, so
                                        // the null check never skips a valid strip.
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        // With no digit, mono mode adds fgColor itself, exactly as
                                        // the 'f' code does.
                                        template_scene.Add(fgColor);
                                    }
                                }
                                else
                                {
                                    // Non-mono path: the color comes from a palette list chosen by
                                    // mode and strip.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                // lstTriColor is a single list shared by all strips.
                                                // In tri-color mode every strip uses its element 0,
                                                // and only the calibration object differs between
                                                // strips.
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[0].R, lstTriColor[0].G, lstTriColor[0].B, iPre, Cal_For_DStrip0);
                                                else
                                                    obj = new myColorObj(lstRainbow0[0].R, lstRainbow0[0].G, lstRainbow0[0].B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[0].R, lstTriColor[0].G, lstTriColor[0].B, iPre, Cal_For_DStrip1);
                                                else
                                                    obj = new myColorObj(lstRainbow1[0].R, lstRainbow1[0].G, lstRainbow1[0].B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[0].R, lstTriColor[0].G, lstTriColor[0].B, iPre, Cal_For_DStrip2);
                                                else
                                                    obj = new myColorObj(lstRainbow2[0].R, lstRainbow2[0].G, lstRainbow2[0].B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[0].R, lstTriColor[0].G, lstTriColor[0].B, iPre, Cal_For_DStrip3);
                                                else
                                                    obj = new myColorObj(lstRainbow3[0].R, lstRainbow3[0].G, lstRainbow3[0].B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[0].R, lstTriColor[0].G, lstTriColor[0].B, iPre, Cal_For_DStrip4);
                                                else
                                                    obj = new myColorObj(lstRainbow4[0].R, lstRainbow4[0].G, lstRainbow4[0].B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        // With no digit, the palette entry itself is added, so the
                                        // frame refers to the list's object rather than a new one.
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[0]);
                                                else
                                                    template_scene.Add(lstRainbow0[0]);
                                                break;
                                            case LED_Strip.Strip_1:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[0]);
                                                else
                                                    template_scene.Add(lstRainbow1[0]);
                                                break;
                                            case LED_Strip.Strip_2:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[0]);
                                                else
                                                    template_scene.Add(lstRainbow2[0]);
                                                break;
                                            case LED_Strip.Strip_3:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[0]);
                                                else
                                                    template_scene.Add(lstRainbow3[0]);
                                                break;
                                            case LED_Strip.Strip_4:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[0]);
                                                else
                                                    template_scene.Add(lstRainbow4[0]);
                                                break;
                                        }
                                    }
                                }
                                break;
                            // '1' follows the same rules as '0' with palette index 1, so the
                            // palette list must hold at least two entries when a string uses it.
                            case '1':
                                if (bColorToMonoc)
                                {
                                    // In mono mode digit 1 maps to the foreground color, just like
                                    // 0.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        template_scene.Add(fgColor);
                                    }
                                }
                                else
                                {
                                    // Non-mono: index 1 of lstTriColor in tri-color mode, or of
                                    // the strip's rainbow list otherwise.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[1].R, lstTriColor[1].G, lstTriColor[1].B, iPre, Cal_For_DStrip0);
                                                else
                                                    obj = new myColorObj(lstRainbow0[1].R, lstRainbow0[1].G, lstRainbow0[1].B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[1].R, lstTriColor[1].G, lstTriColor[1].B, iPre, Cal_For_DStrip1);
                                                else
                                                    obj = new myColorObj(lstRainbow1[1].R, lstRainbow1[1].G, lstRainbow1[1].B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[1].R, lstTriColor[1].G, lstTriColor[1].B, iPre, Cal_For_DStrip2);
                                                else
                                                    obj = new myColorObj(lstRainbow2[1].R, lstRainbow2[1].G, lstRainbow2[1].B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[1].R, lstTriColor[1].G, lstTriColor[1].B, iPre, Cal_For_DStrip3);
                                                else
                                                    obj = new myColorObj(lstRainbow3[1].R, lstRainbow3[1].G, lstRainbow3[1].B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[1].R, lstTriColor[1].G, lstTriColor[1].B, iPre, Cal_For_DStrip4);
                                                else
                                                    obj = new myColorObj(lstRainbow4[1].R, lstRainbow4[1].G, lstRainbow4[1].B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        // With no digit, the palette entry at index 1 is added
                                        // itself.
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[1]);
                                                else
                                                    template_scene.Add(lstRainbow0[1]);
                                                break;
                                            case LED_Strip.Strip_1:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[1]);
                                                else
                                                    template_scene.Add(lstRainbow1[1]);
                                                break;
                                            case LED_Strip.Strip_2:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[1]);
                                                else
                                                    template_scene.Add(lstRainbow2[1]);
                                                break;
                                            case LED_Strip.Strip_3:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[1]);
                                                else
                                                    template_scene.Add(lstRainbow3[1]);
                                                break;
                                            case LED_Strip.Strip_4:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[1]);
                                                else
                                                    template_scene.Add(lstRainbow4[1]);
                                                break;
                                        }
                                    }
                                }
                                break;
                            // '2' uses palette index 2, the highest index that is ever read from
                            // lstTriColor.
                            case '2':
                                if (bColorToMonoc)
                                {
                                    // In mono mode digit 2 maps to the foreground color.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        template_scene.Add(fgColor);
                                    }
                                }
                                else
                                {
                                    // Non-mono: index 2 of lstTriColor or of the strip's rainbow
                                    // list, depending on the mode.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[2].R, lstTriColor[2].G, lstTriColor[2].B, iPre, Cal_For_DStrip0);
                                                else
                                                    obj = new myColorObj(lstRainbow0[2].R, lstRainbow0[2].G, lstRainbow0[2].B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[2].R, lstTriColor[2].G, lstTriColor[2].B, iPre, Cal_For_DStrip1);
                                                else
                                                    obj = new myColorObj(lstRainbow1[2].R, lstRainbow1[2].G, lstRainbow1[2].B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[2].R, lstTriColor[2].G, lstTriColor[2].B, iPre, Cal_For_DStrip2);
                                                else
                                                    obj = new myColorObj(lstRainbow2[2].R, lstRainbow2[2].G, lstRainbow2[2].B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[2].R, lstTriColor[2].G, lstTriColor[2].B, iPre, Cal_For_DStrip3);
                                                else
                                                    obj = new myColorObj(lstRainbow3[2].R, lstRainbow3[2].G, lstRainbow3[2].B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    obj = new myColorObj(lstTriColor[2].R, lstTriColor[2].G, lstTriColor[2].B, iPre, Cal_For_DStrip4);
                                                else
                                                    obj = new myColorObj(lstRainbow4[2].R, lstRainbow4[2].G, lstRainbow4[2].B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        // With no digit, the palette entry at index 2 is added
                                        // itself.
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[2]);
                                                else
                                                    template_scene.Add(lstRainbow0[2]);
                                                break;
                                            case LED_Strip.Strip_1:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[2]);
                                                else
                                                    template_scene.Add(lstRainbow1[2]);
                                                break;
                                            case LED_Strip.Strip_2:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[2]);
                                                else
                                                    template_scene.Add(lstRainbow2[2]);
                                                break;
                                            case LED_Strip.Strip_3:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[2]);
                                                else
                                                    template_scene.Add(lstRainbow3[2]);
                                                break;
                                            case LED_Strip.Strip_4:
                                                if (_LMode == LMode_8297.DTriColor)
                                                    template_scene.Add(lstTriColor[2]);
                                                else
                                                    template_scene.Add(lstRainbow4[2]);
                                                break;
                                        }
                                    }
                                }
                                break;
                            // Codes '3' to '6' have no lstTriColor branch. Outside mono mode they
                            // always read the strip's rainbow list, including in tri-color mode.
                            case '3':
                                if (bColorToMonoc)
                                {
                                    // In mono mode digit 3 maps to the foreground color.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        template_scene.Add(fgColor);
                                    }
                                }
                                else
                                {
                                    // Index 3 is read here, so the rainbow list must hold at least
                                    // four entries whenever a string uses this code.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(lstRainbow0[3].R, lstRainbow0[3].G, lstRainbow0[3].B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(lstRainbow1[3].R, lstRainbow1[3].G, lstRainbow1[3].B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(lstRainbow2[3].R, lstRainbow2[3].G, lstRainbow2[3].B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(lstRainbow3[3].R, lstRainbow3[3].G, lstRainbow3[3].B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(lstRainbow4[3].R, lstRainbow4[3].G, lstRainbow4[3].B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        // With no digit, the rainbow entry at index 3 is added
                                        // itself.
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                template_scene.Add(lstRainbow0[3]);
                                                break;
                                            case LED_Strip.Strip_1:
                                                template_scene.Add(lstRainbow1[3]);
                                                break;
                                            case LED_Strip.Strip_2:
                                                template_scene.Add(lstRainbow2[3]);
                                                break;
                                            case LED_Strip.Strip_3:
                                                template_scene.Add(lstRainbow3[3]);
                                                break;
                                            case LED_Strip.Strip_4:
                                                template_scene.Add(lstRainbow4[3]);
                                                break;
                                        }
                                    }
                                }
                                break;
                            // '4' reads rainbow index 4 unless mono mode is on.
                            case '4':
                                if (bColorToMonoc)
                                {
                                    // In mono mode digit 4 maps to the foreground color.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        template_scene.Add(fgColor);
                                    }
                                }
                                else
                                {
                                    // A string that uses code 4 needs at least five entries in the
                                    // strip's rainbow list.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(lstRainbow0[4].R, lstRainbow0[4].G, lstRainbow0[4].B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(lstRainbow1[4].R, lstRainbow1[4].G, lstRainbow1[4].B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(lstRainbow2[4].R, lstRainbow2[4].G, lstRainbow2[4].B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(lstRainbow3[4].R, lstRainbow3[4].G, lstRainbow3[4].B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(lstRainbow4[4].R, lstRainbow4[4].G, lstRainbow4[4].B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        // With no digit, the rainbow entry at index 4 is added
                                        // itself.
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                template_scene.Add(lstRainbow0[4]);
                                                break;
                                            case LED_Strip.Strip_1:
                                                template_scene.Add(lstRainbow1[4]);
                                                break;
                                            case LED_Strip.Strip_2:
                                                template_scene.Add(lstRainbow2[4]);
                                                break;
                                            case LED_Strip.Strip_3:
                                                template_scene.Add(lstRainbow3[4]);
                                                break;
                                            case LED_Strip.Strip_4:
                                                template_scene.Add(lstRainbow4[4]);
                                                break;
                                        }
                                    }
                                }
                                break;
                            // '5' reads rainbow index 5 unless mono mode is on.
                            case '5':
                                if (bColorToMonoc)
                                {
                                    // In mono mode digit 5 maps to the foreground color.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        template_scene.Add(fgColor);
                                    }
                                }
                                else
                                {
                                    // A string that uses code 5 needs at least six rainbow
                                    // entries.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(lstRainbow0[5].R, lstRainbow0[5].G, lstRainbow0[5].B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(lstRainbow1[5].R, lstRainbow1[5].G, lstRainbow1[5].B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(lstRainbow2[5].R, lstRainbow2[5].G, lstRainbow2[5].B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(lstRainbow3[5].R, lstRainbow3[5].G, lstRainbow3[5].B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(lstRainbow4[5].R, lstRainbow4[5].G, lstRainbow4[5].B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        // With no digit, the rainbow entry at index 5 is added
                                        // itself.
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                template_scene.Add(lstRainbow0[5]);
                                                break;
                                            case LED_Strip.Strip_1:
                                                template_scene.Add(lstRainbow1[5]);
                                                break;
                                            case LED_Strip.Strip_2:
                                                template_scene.Add(lstRainbow2[5]);
                                                break;
                                            case LED_Strip.Strip_3:
                                                template_scene.Add(lstRainbow3[5]);
                                                break;
                                            case LED_Strip.Strip_4:
                                                template_scene.Add(lstRainbow4[5]);
                                                break;
                                        }
                                    }
                                }
                                break;
                            // '6' is the highest palette code. A string that uses it needs at
                            // least seven entries in the strip's rainbow list unless mono mode is
                            // on.
                            case '6':
                                if (bColorToMonoc)
                                {
                                    // In mono mode digit 6 maps to the foreground color.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(fgColor.R, fgColor.G, fgColor.B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        template_scene.Add(fgColor);
                                    }
                                }
                                else
                                {
                                    // Non-mono: index 6 of the strip's rainbow list, with the
                                    // digit and calibration applied.
                                    if (c2 != '-' && (c2 >= '0' && c2 <= '9'))
                                    {
                                        myColorObj obj = null;
                                        iPre = (int)char.GetNumericValue(c2);
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                obj = new myColorObj(lstRainbow0[6].R, lstRainbow0[6].G, lstRainbow0[6].B, iPre, Cal_For_DStrip0);
                                                break;
                                            case LED_Strip.Strip_1:
                                                obj = new myColorObj(lstRainbow1[6].R, lstRainbow1[6].G, lstRainbow1[6].B, iPre, Cal_For_DStrip1);
                                                break;
                                            case LED_Strip.Strip_2:
                                                obj = new myColorObj(lstRainbow2[6].R, lstRainbow2[6].G, lstRainbow2[6].B, iPre, Cal_For_DStrip2);
                                                break;
                                            case LED_Strip.Strip_3:
                                                obj = new myColorObj(lstRainbow3[6].R, lstRainbow3[6].G, lstRainbow3[6].B, iPre, Cal_For_DStrip3);
                                                break;
                                            case LED_Strip.Strip_4:
                                                obj = new myColorObj(lstRainbow4[6].R, lstRainbow4[6].G, lstRainbow4[6].B, iPre, Cal_For_DStrip4);
                                                break;
                                        }
                                        if (obj != null)
                                            template_scene.Add(obj);
                                    }
                                    else
                                    {
                                        // With no digit, the rainbow entry at index 6 is added
                                        // itself.
                                        switch (_strip)
                                        {
                                            case LED_Strip.Strip_0:
                                                template_scene.Add(lstRainbow0[6]);
                                                break;
                                            case LED_Strip.Strip_1:
                                                template_scene.Add(lstRainbow1[6]);
                                                break;
                                            case LED_Strip.Strip_2:
                                                template_scene.Add(lstRainbow2[6]);
                                                break;
                                            case LED_Strip.Strip_3:
                                                template_scene.Add(lstRainbow3[6]);
                                                break;
                                            case LED_Strip.Strip_4:
                                                template_scene.Add(lstRainbow4[6]);
                                                break;
                                        }
                                    }
                                }
                                break;
                        }
                    }

                    // Three bytes per decoded LED; a fully decoded group of 8 gives 24 bytes.
                    byte[] buff = new byte[template_scene.Count * 3];

                    // iDirection selects the order: 0 keeps the string order, and any other value
                    // reverses the group, so template A, B, C is written to buff as C, B, A.
                    if (iDirection == 0)
                    {
                        for (k = 0; k < template_scene.Count; k++)
                        {
                            // The first three bytes of each color's array are copied into that
                            // LED's slot, so GetArray must return at least three bytes.
                            Array.Copy(template_scene[k].GetArray(), 0, buff, k * 3, 3);
                        }
                    }
                    else
                    {
                        // l counts output slots upward while k walks the template backward, which
                        // mirrors the group within buff.
                        l = 0;
                        for (k = template_scene.Count - 1; k > -1; k--)
                        {
                            Array.Copy(template_scene[k].GetArray(), 0, buff, l * 3, 3);
                            l++;
                        }
                    }

                    // A zeroed frame of the strip's full byte length. Any bytes the tiling below
                    // does not reach stay 0.
                    byte[] single_frame = new byte[strip_max_bytes];
                    l = 0;

                    // Tiles the group buffer out_times times. For 60 LEDs, a group of 8 and a
                    // 24-byte buff, 7 copies cover bytes 0 to 167.
                    for (k = 0; (k) < out_times; k++)
                    {
                        // The copies stay inside the frame as long as buff is no longer than
                        // group_led_count * 3 bytes, which is the case when every character pair
                        // decoded to a color.
                        Array.Copy(buff, 0, single_frame, l, buff.Length);
                        l += buff.Length;
                    }
                    // The partial group takes the first led_remainder LEDs of the group. In the
                    // 60/8 example, 4 LEDs (12 bytes) fill bytes 168 to 179 and complete the
                    // 180-byte frame. Array.Copy throws if buff holds fewer than led_remainder * 3
                    // bytes.
                    if (led_remainder != 0)
                    {
                        Array.Copy(buff, 0, single_frame, l, led_remainder * 3);
                    }


                    // The finished frame goes to the selected strip's scene list. Because that
                    // list was cleared in the first switch, it ends up with one frame per scenario
                    // string.
                    switch (_strip)
                    {
                        case LED_Strip.Strip_0:
                            this.lstDLedScene0.Add(single_frame);
                            break;
                        case LED_Strip.Strip_1:
                            this.lstDLedScene1.Add(single_frame);
                            break;
                        case LED_Strip.Strip_2:
                            this.lstDLedScene2.Add(single_frame);
                            break;
                        case LED_Strip.Strip_3:
                            this.lstDLedScene3.Add(single_frame);
                            break;
                        case LED_Strip.Strip_4:
                            this.lstDLedScene4.Add(single_frame);
                            break;
                        // The five strips accepted by the first switch are all listed above, so
                        // this return does not run for them.
                        default:
                            return MemInstanceNum.ERROR_INVALID_OPERATION;
                    }
                }

            }
            // Returns 0 unless the XML read failed. In that case the error code is returned even
            // if frames were built from strings read before the exception.
            return result;
        }


    }
}
