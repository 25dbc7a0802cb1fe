using System;
using System.IO;
using System.Linq;
using System.Threading;
using RGBFI;
using RgbMotherboard;
using Xunit;

namespace Tests
{
    // The board is a copy of one of examples/Host/boards; the stand-ins log what the controllers receive.
    [Collection("EnvironmentVariables")]
    public class Part001Tests : IDisposable
    {
        readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        RGB_Motherboard _rgb;

        public void Dispose()
        {
            _rgb?.Free();
            foreach (var v in new[] { "SMBCTRL_BIOS_FILE", "SMBCTRL_LOG", "GHIDAPI_LOG", "LEDIOCONTROL_LOG" }) Environment.SetEnvironmentVariable(v, null);
            Directory.Delete(_dir, true);
        }

        string Bios => Path.Combine(_dir, "board.bios");

        RGB_Motherboard Board(string name, Func<string, string> edit = null)
        {
            string text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "boards", name + ".bios"));
            File.WriteAllText(Bios, edit == null ? text : edit(text));
            Environment.SetEnvironmentVariable("SMBCTRL_BIOS_FILE", Bios);
            Environment.SetEnvironmentVariable("SMBCTRL_LOG", Path.Combine(_dir, "smb.log"));
            Environment.SetEnvironmentVariable("GHIDAPI_LOG", Path.Combine(_dir, "hid.log"));
            Environment.SetEnvironmentVariable("LEDIOCONTROL_LOG", Path.Combine(_dir, "io.log"));
            return _rgb = new RGB_Motherboard();
        }

        // Each write the stand-in saw, as its report bytes ("8297 0: CC 20 ..." for USB, "D0 20 ..." for SMBus).
        string[] Log(string name)
        {
            string f = Path.Combine(_dir, name);
            return File.Exists(f) ? File.ReadAllLines(f).Select(l => l.Contains(": ") ? l.Substring(l.IndexOf(": ") + 2) : l).ToArray() : new string[0];
        }

        static uint Color(string report)
        {
            byte[] b = report.Split(' ').Select(x => Convert.ToByte(x, 16)).ToArray();
            Array.Resize(ref b, 64); // the log leaves out trailing zeros
            return BitConverter.ToUInt32(b, 14) & 0xFFFFFF; // DataFormat_8297.dwColor0
        }

        [Fact]
        public void Detect_UsbControllerFromBiosIdsAndInfoReport()
        {
            var rgb = Board("it8297");
            Assert.Equal(new object[] { 0x01000001u, 9, 1002, 0x0A300000u }, new object[] { rgb.DevId, rgb.GetMbId(), rgb.GetMcuType(), rgb.GetLedId() });
            Assert.Contains("\"mapTo\":5", rgb.GetLedLayoutInfo());
            rgb.QueryInfo(1);
            Assert.Equal("None", rgb.sInfo); // rgbcfg.xml zone descriptions are read only for controllers after IT5701
        }

        [Fact]
        public void IT86xx_SettingAfterAnUnreadableOneIsWritten()
        {
            var rgb = Board("it86xx");
            rgb.SetZoneEffect(2, (int)RgbCommon.PatternType.Breathing, 0x00FF80, 9, 5);
            string setting = rgb.GetLedSetting();
            rgb.sInfo = "";
            Assert.Equal(0, rgb.Apply(3));
            rgb.sInfo = setting;
            Assert.Equal(0, rgb.Apply(3));
            Assert.Contains("Set_IT86xx_LedMode_ARGB 1 2 65408", Log("io.log"));
        }

        [Fact]
        public void IT86xx_SceneStepThatFailsDoesNotBlockTheNextSetting()
        {
            string usdata = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "usdata2.xml"), kept = File.ReadAllText(usdata);
            try
            {
                // Header 1 plays zone 5: flashing at brightness level 9, past the IT86xx brightness table.
                File.WriteAllText(usdata, kept.Replace("pt=\"72\" color=\"00FF0000\" spLv=\"5\" briLv=\"8\"", "pt=\"3\" color=\"00FF0000\" spLv=\"5\" briLv=\"9\""));
                var rgb = Board("it86xx");
                rgb.SetZoneEffect(1, (int)RgbCommon.PatternType.Pat_Scenes, 0, 9, 5);
                rgb.sInfo = rgb.GetLedSetting();
                Assert.Equal(0, rgb.Apply(3));
                Thread.Sleep(500);
                var next = System.Threading.Tasks.Task.Run(() => rgb.Apply(3)); // stops the scene tasks first
                Assert.True(next.Wait(5000));
            }
            finally { File.WriteAllText(usdata, kept); }
        }

        [Fact]
        public void MixControl_NoGen2ScanAsked_ScanStateDone()
        {
            Assert.Equal(1, Board("mix").GetGen2ScanState());
        }

        [Fact]
        public void Detect_64BitIdBoard_ControllerFromTheIdParser()
        {
            // board 205, controller code 6 (IT5711), layout 1
            var rgb = Board("it5711", t => t.Replace("mb_id=31", "mb_id=205").Replace("led_id64=0x00100000", "led_id64=0x000000CD00060800"));
            Assert.Equal(new object[] { 0x01000001u, 205, 1007 /* LED_CTRL_BY.IT5711 */ }, new object[] { rgb.DevId, rgb.GetMbId(), rgb.GetMcuType() });
        }

        [Fact]
        public void Detect_NoControllerAnswers_InitFailsAndCallsRefused()
        {
            var rgb = Board("it8297", t => t.Replace("hid.pid=0x8297", "hid.pid=0x5702"));
            Assert.Equal(0u, rgb.DevId);
            Assert.NotEqual(0, rgb.SetAllLedColor(0xFF));
            Assert.Empty(Log("hid.log"));
        }

        [Fact]
        public void SetAllLedColor_WritesStaticColourToAllZonesAndApplies()
        {
            var rgb = Board("it8297");
            Assert.Equal(0, rgb.SetAllLedColor(0xFF00FF00));
            string[] log = Log("hid.log");
            string all = log.Last(l => l.StartsWith("CC 20 FF"));
            Assert.Equal(new[] { "01", "FF" }, all.Split(' ').Skip(11).Take(2)); // Mode_Sel static, full brightness
            Assert.Equal(0x00FF00u, Color(all));
            Assert.Equal("CC 28 FF 07", log.Last()); // applied at once
        }

        [Fact]
        public void EasySetRGB_OneEffectOnEveryLayoutZone()
        {
            var rgb = Board("it8297");
            Assert.Equal(0u, rgb.EasySetRGB("{\"ledMode\":1,\"ledColor0\":255,\"spLv\":5,\"briLv\":9}"));
            var zones = Log("hid.log").Where(l => Color(l) == 0xFF).Select(l => l.Substring(3, 2));
            Assert.Equal(new[] { "20", "21", "25", "26" }, zones); // zones mapped to divisions 0, 1, 5, 6
            Assert.Equal("CC 28 FF 07", Log("hid.log").Last());
        }

        [Fact]
        public void ZoneEffect_PatternReachesControllerAsItsMode_UnmappedPatternFails()
        {
            var rgb = Board("it8297");
            rgb.SetZoneEffect(3, (int)RgbCommon.PatternType.Breathing, 0x00FF80, 10, 8);
            rgb.sInfo = rgb.GetLedSetting();
            Assert.Equal(0, rgb.Apply(3));
            Assert.Equal("02", Log("hid.log").Last(l => l.StartsWith("CC 26 ")).Split(' ')[11]); // Mode_Sel breathing
            rgb.SetZoneEffect(3, (int)RgbCommon.PatternType.Music_ColorMode, 0x00FF80, 10, 8);
            rgb.sInfo = rgb.GetLedSetting();
            rgb.Apply(3);
            Assert.Equal("CC 26", Log("hid.log").Last(l => l.StartsWith("CC 26"))); // cleared, and no mode written
        }

        [Fact]
        public void Apply1_EachZoneTakesItsColourFromRGBs()
        {
            var rgb = Board("it8297");
            rgb.RGBs[1].R = 0x12; rgb.RGBs[1].G = 0xAB; rgb.RGBs[1].B = 0x34;
            Assert.Equal(0, rgb.Apply(1));
            Assert.Equal(0x12AB34u, Color(Log("hid.log").Last(l => l.StartsWith("CC 21 "))));
            Assert.Equal("CC 28 FF 07", Log("hid.log").Last());
        }

        [Fact]
        public void Apply6StopsScenes_Apply4ClearsEverySlot()
        {
            var rgb = Board("it8297");
            rgb.SetZoneEffect(0, (int)RgbCommon.PatternType.Args2_PMode, 0, 9, 5);
            rgb.sInfo = rgb.GetLedSetting();
            rgb.Apply(3);
            Thread.Sleep(200); // Apply(6) stops only scenes whose task has started
            Assert.Equal(0, rgb.Apply(6));
            int n = Log("hid.log").Length;
            Thread.Sleep(1500); // a running scene would have taken its next step
            Assert.Equal(n, Log("hid.log").Length);
            Assert.Equal(0, rgb.Apply(4));
            Assert.Equal(new[] { "CC 20", "CC 21", "CC 22", "CC 23", "CC 24", "CC 25", "CC 26", "CC 27" }, Log("hid.log").Skip(n).Take(8));
        }

        [Fact]
        public void Apply10ReadsMsdlSwitch_Apply11WritesOnly0Or1()
        {
            var rgb = Board("it8297", t => t + "\nhid.msdl=1\n");
            Assert.Equal(0, rgb.Apply(10));
            Assert.Equal("1", rgb.sInfo);
            rgb.sInfo = "0";
            Assert.Equal(0, rgb.Apply(11));
            Assert.Equal("CC 48", Log("hid.log").Last()); // state 0, trailing zeros left out
            rgb.sInfo = "5";
            rgb.Apply(11);
            Assert.Single(Log("hid.log"), l => l.StartsWith("CC 48"));
        }

        [Fact]
        public void Apply12_ResendsTheZonesThatApply3Set()
        {
            var rgb = Board("it8297");
            rgb.SetZoneEffect(3, (int)RgbCommon.PatternType.Static, 0x00FF80, 10, 8);
            rgb.sInfo = rgb.GetLedSetting();
            rgb.Apply(3);
            int n = Log("hid.log").Length;
            Assert.Equal(0, rgb.Apply(12));
            Assert.Equal(0x00FF80u, Color(Log("hid.log").Skip(n).Last(l => l.StartsWith("CC 26 "))));
        }

        [Fact]
        public void Scene_ZoneRunsItsSceneColours()
        {
            var rgb = Board("it8297");
            Assert.Equal(0, rgb.SetZoneEffect(0, (int)RgbCommon.PatternType.Args2_PMode, 0, 9, 5));
            rgb.sInfo = rgb.GetLedSetting();
            Assert.Equal(0, rgb.Apply(3));
            Thread.Sleep(2500); // each step lasts 1 s
            var colours = Log("hid.log").Where(l => l.StartsWith("CC 20 ")).Select(Color).ToArray();
            Assert.Contains(0xFF0000u, colours); // the two scene steps of zone 0 in usdata2.xml
            Assert.Contains(0x0000FFu, colours);
        }

        [Fact]
        public void MixControl_OnboardZonesToSuperIoDigitalZonesToUsb()
        {
            var rgb = Board("mix");
            Assert.Equal(0, rgb.SetAllLedColor(0x00FF00));
            Assert.Equal(new[] { "Set_IT86xx_LedMode 0 1 65280", "Set_IT86xx_LedMode 1 1 65280" }, Log("io.log").Skip(1));
            Assert.Equal(0x00FF00u, Color(Log("hid.log").Last(l => l.StartsWith("CC 20 FF"))));
            Assert.Equal("CC 28 FF", Log("hid.log").Last());
            rgb.SetZoneEffect(3, 1, 0x0000FF, 9, 5);
            rgb.sInfo = rgb.GetLedSetting();
            Assert.Equal(0, rgb.Apply(3));
            Assert.Equal(0x0000FFu, Color(Log("hid.log").Last(l => l.StartsWith("CC 23"))));
        }

        [Fact]
        public void ZoneEffect_IT8295_AppliedThroughSettingsToMappedDivision()
        {
            var rgb = Board("it8295");
            Assert.Equal(0, rgb.SetZoneEffect(1, 2, 0x0000FF, 9, 5));
            rgb.sInfo = rgb.GetLedSetting();
            Assert.Equal(0, rgb.Apply(3));
            string[] smb = Log("smb.log");
            // Division 1, second of the pair at register 0x20: pulse (1), brightness 90, colour, breathing timings.
            Assert.Contains("01 5A 00 FF 00 00 00 84 03 84 03", smb.First(l => l.StartsWith("D0 20 ")));
            Assert.Equal("D0 17 FF 01", smb.Last());
            Assert.NotEqual(0, rgb.SetZoneEffect(5, 1, 0, 9, 5));
        }

        [Fact]
        public void IT86xx_ColourSyncedHeaderEffectAndScenes()
        {
            var rgb = Board("it86xx");
            Assert.Equal(0, rgb.SetAllLedColor(0x12ABEF));
            Assert.Contains(Log("io.log"), l => l.StartsWith("Set_IT86xx_LedMode_ARGB_PWM_SYNC ") && l.EndsWith(" 1223663"));
            rgb.SetZoneEffect(2, (int)RgbCommon.PatternType.Breathing, 0x00FF80, 9, 5);
            rgb.SetZoneEffect(1, (int)RgbCommon.PatternType.Pat_Scenes, 0, 9, 5);
            rgb.sInfo = rgb.GetLedSetting();
            Assert.Equal(0, rgb.Apply(3));
            Thread.Sleep(1500); // each step lasts 1 s
            Assert.Contains("Set_IT86xx_LedMode_ARGB 1 2 65408", Log("io.log")); // zone 2: header 2, channel 1
            Assert.Contains("Set_IT86xx_LedMode_ARGB 0 0 16711680", Log("io.log")); // header 1 runs zone 5 of usdata2.xml
        }

        [Fact]
        public void IT86xx_CorrectionAdjustsHeaderAndKeepsIt()
        {
            string usdata = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "usdata2.xml"), kept = File.ReadAllText(usdata);
            try
            {
                var rgb = Board("it86xx");
                Assert.Equal(0, rgb.PrepareCorrection(StripLight.Strip2));
                rgb.CorrectionStep1(); rgb.WhatColorSee(1, 2);
                rgb.CorrectionStep2(); rgb.WhatColorSee(2, 3);
                rgb.CorrectionStep3(); rgb.WhatColorSee(3, 1);
                Assert.Equal(1, rgb.CorrectionDone());
                Assert.Equal("Adjust_IT86xx_RGB_ARGB 0 5", Log("io.log").Last()); // answers 1,2,3 (step 3 first): adjust code 5
                Assert.Contains("argb1=\"5\"", File.ReadAllText(usdata));
            }
            finally { File.WriteAllText(usdata, kept); }
        }

        [Fact]
        public void Correction_ShowsColoursOnDivisionThenSavesPinDefinition()
        {
            var rgb = Board("it8297");
            Assert.Equal(0, rgb.PrepareCorrection(StripLight.Strip2));
            rgb.CorrectionStep1();
            Assert.Equal(0xFF0000u, Color(Log("hid.log").Last(l => l.StartsWith("CC 25"))));
            rgb.CorrectionStep2();
            rgb.CorrectionStep3();
            Assert.Equal(0x0000FFu, Color(Log("hid.log").Last(l => l.StartsWith("CC 25"))));
            rgb.CorrectionDone();
            var log = Log("hid.log");
            Assert.Equal("CC 5E", log.Last());
            Assert.Contains(log, l => l.StartsWith("CC 33 "));
            Assert.NotEqual(0, rgb.PrepareCorrection(StripLight.Strip7)); // no such strip on correction type 3
        }

        [Fact]
        public void Gen2Strips_ScanReadsLedCountsAndDirectControlSendsFrames()
        {
            var rgb = Board("it5711");
            Assert.Equal(1, rgb.SupportGen2ARGB());
            Assert.Equal(0, rgb.Apply(21));
            Assert.Contains("\"LedsOfStrip\":[30,15,", rgb.GetDStripPhInfo(0));
            Assert.Contains("\"SupportFlag\":1", rgb.GetDStripCfg());
            Assert.Equal(0, rgb.InitStrip(1, 2));
            rgb.DirectControlStart(1);
            rgb.UpdatePattern(1, new byte[] { 1, 2, 3, 4, 5, 6 });
            Thread.Sleep(200);
            Assert.Contains("CC 58 00 00 06 01 02 03 04 05 06", Log("hid.log"));
        }

        [Theory]
        [InlineData(0, 45, 16711680, "CC 58 00 00 39 00 00 FF 00 00 FF")] // red, in the strip's calibrated order
        [InlineData(1, 20, 65280, "CC 59 00 00 39 00 FF 00 00 FF")] // green on header 1
        public void Argb20Effect_HeaderSettingPlaysOnScannedStrips(int header, int leds, int colour, string frame)
        {
            string setting = Path.Combine(Path.GetTempPath(), "ArgbG2Header" + header + "Setting.json");
            var rgb = Board("it5711");
            Assert.Equal(0, rgb.Apply(21 + header)); // Apply(21)/(22) scans header 0/1
            File.WriteAllText(setting, "{\"totalLEDs\":" + leds + ",\"ledGroupInfos\":[{\"iGroup\":0,\"iLedMode\":1,\"iLedColor\":" + colour + ",\"iSpLv\":2,\"iBriLv\":4," +
                "\"lstSectionInfo\":[{\"start_sn\":0,\"length\":" + leds + "}],\"lstExpColor\":[]}]}");
            try
            {
                Assert.Equal(0, rgb.Apply(8 + header)); // Apply(8)/(9) plays header 0/1
                Thread.Sleep(300);
                Assert.Contains(Log("hid.log"), l => l.StartsWith(frame));
            }
            finally { rgb.Apply(7); File.Delete(setting); }
        }

        [Fact]
        public void Gen2Scans_Apply22To25ReadHeaders1To4()
        {
            var rgb = Board("it5711", t => t + "\nhid.gen2.3=1,8\n");
            foreach (int option in new[] { 22, 23, 24, 25 }) Assert.Equal(0, rgb.Apply(option));
            Assert.Contains("\"LedsOfStrip\":[20,", rgb.GetDStripPhInfo(1));
            Assert.Contains("\"SupportFlag\":10", rgb.GetDStripCfg()); // headers 1 and 3 hold strips
        }

        [Fact]
        public void Free_DefaultEffectsOnlyOnLayoutZones()
        {
            var rgb = Board("it5711");
            Thread.Sleep(200); // the default effects are built by a task that start-up leaves running
            rgb.Free();
            var written = Log("hid.log").Where(l => l.Length > 5 && l.StartsWith("CC 2") && !l.StartsWith("CC 28")).Select(l => l.Substring(3, 2));
            Assert.Equal(new[] { "20", "22", "25" }, written); // the layout maps its zones to divisions 0, 2 and 5
        }

        [Fact]
        public void QueryInfo_ZoneDescriptionsOnlyForOption1()
        {
            var rgb = Board("it5711");
            rgb.QueryInfo(1);
            Assert.Equal("LED_C1#LED_C2#D_LED1#D_LED2#", rgb.sInfo);
            rgb.QueryInfo(2);
            Assert.Equal("Not supported", rgb.sInfo);
        }

        [Fact]
        public void Apply503_SoftwareWaveStepsDivision3()
        {
            var rgb = Board("it8297");
            Assert.Equal(0, rgb.Apply(503));
            Thread.Sleep(500);
            Assert.True(Log("hid.log").Where(l => l.StartsWith("CC 23 08 ")).Select(Color).Distinct().Count() > 2);
            rgb.Apply(7);
        }

        [Fact]
        public void Apply504_IT8295WaveOnTheControlDivision()
        {
            var rgb = Board("it8295");
            rgb.sInfo = "3,12";
            Assert.Equal(0, rgb.Apply(504));
            string[] smb = Log("smb.log");
            Assert.Equal("0A", smb.Last(l => l.StartsWith("D0 24 ")).Split(' ')[19]); // division 5 waves
            Assert.Equal("04", smb.Last(l => l.StartsWith("D0 20 ")).Split(' ')[3]); // the others are static
            Assert.Equal("D0 17 FF 01", smb.Last());
        }

        [Fact]
        public void Settings_PowerStateToBiosAndSaveToController()
        {
            var rgb = Board("it8297");
            Assert.Equal(new object[] { 1, "0:Off;1:On;2:Breathing" }, new object[] { rgb.GetPwrStateSettingVal(), rgb.GetLedSuspOptItem() });
            rgb.sInfo = "0";
            Assert.Equal(0, rgb.Apply(101));
            Assert.Contains("led_pwr_state_value=0", File.ReadAllLines(Bios));
            rgb.SaveSetting(2);
            Assert.Equal("CC 5E", Log("hid.log").Last());
        }

        [Fact]
        public void Settings_IT8295PowerStateLeavesEffects()
        {
            var rgb = Board("it8295");
            rgb.sInfo = "1";
            Assert.Equal(0, rgb.Apply(101));
            Assert.Equal(new[] { "BIOS led_pwr_state_value=1" }, Log("smb.log"));
        }

        [Fact]
        public void Apply3_IT8295RefusesSettingsItCannotRead()
        {
            var rgb = Board("it8295");
            rgb.sInfo = "not json";
            Assert.NotEqual(0, rgb.Apply(3));
            rgb.SetZoneEffect(1, 2, 0x0000FF, 9, 5);
            rgb.sInfo = rgb.GetLedSetting();
            Assert.Equal(0, rgb.Apply(3)); // a readable setting is taken again
        }

        [Fact]
        public void Argb20Effect_StopReturnsAfterAGroupFailed()
        {
            string setting = Path.Combine(Path.GetTempPath(), "ArgbG2Header0Setting.json");
            var rgb = Board("it5711");
            _rgb = null; // Free would wait for the effects too
            Assert.Equal(0, rgb.Apply(21));
            // the section runs past the 45 LEDs of header 0, so the group's effect task throws
            File.WriteAllText(setting, "{\"totalLEDs\":45,\"ledGroupInfos\":[{\"iGroup\":0,\"iLedMode\":1,\"iLedColor\":255,\"iSpLv\":2,\"iBriLv\":4," +
                "\"lstSectionInfo\":[{\"start_sn\":44,\"length\":5}],\"lstExpColor\":[]}]}");
            try
            {
                Assert.Equal(0, rgb.Apply(8));
                Thread.Sleep(300);
                Assert.True(System.Threading.Tasks.Task.Run(() => rgb.Apply(7)).Wait(5000)); // the effects stop
            }
            finally { File.Delete(setting); }
        }
    }
}
