/*
 * Defines the data shapes that carry RGB lighting settings: per-zone effect parameters, notebook
 * lighting profiles, per-key color maps and keyboard states. It also holds a thin P/Invoke wrapper
 * over GHidApi.dll for HID reads and writes. The data classes have no logic beyond
 * auto-properties. Several add a copy constructor and a Clone method that only calls it, and those
 * copies build fresh lists so a clone can be edited apart from its source. NbRgbProfileV1 is the
 * exception, noted at its loop. The native calls all name a device by VendorID and ProductID, and
 * most also take a DeviceNum.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RgbCommon
{
    /// <summary>
    /// Effect settings for one lighting zone, stored as plain ints. MontInfo carries two of these
    /// as zone_0 and zone_1.
    /// </summary>
    public class LEDParam
    {
        public int ledMode { get; set; }
        public int ledColor0 { get; set; }
        public int ledColor1 { get; set; }
        public int ledColor2 { get; set; }
        public int spLv { get; set; }
        public int briLv { get; set; }
        public int ledType { get; set; }
        public int devIdx { get; set; }
    }

    /// <summary>
    /// A scene record with the same mode, speed and brightness fields as LEDParam plus scnTime, but
    /// with a single color value instead of three.
    /// </summary>
    public class ScenesData_v2
    {
        public int scnMode { get; set; }
        public int scnColor { get; set; }
        public int scnTime { get; set; }
        public int scnSpLv { get; set; }
        public int scnBriLv { get; set; }
    }

    public class LED_LAYOUT
    {
        public int zIdx { get; set; }
        public int mapTo { get; set; }
        public int mcu_idx { get; set; }
        public int led_type { get; set; }
    }

    /// <summary>
    /// Both the command and its parameter are strings, so the code using this class must format any
    /// numeric argument into szParam and parse it back out.
    /// </summary>
    public class RGB_Command
    {
        public string szCmd { get; set; }
        public string szParam { get; set; }
    }

    /// <summary>
    /// [Serializable] lets runtime serializers that require the attribute accept MontInfo; no other
    /// class in this file carries it.
    /// </summary>
    [Serializable]
    public class MontInfo
    {
        public int iMIdx { get; set; }
        public int iDevId { get; set; }
        public uint iType { get; set; }
        public string szDeviceName { get; set; }
        public LEDParam zone_0 { get; set; }
        public LEDParam zone_1 { get; set; }
    }

    public class SectionInfo
    {
        public int start_sn { get; set; }
        public int length { get; set; }
    }

    public class ExpectColor
    {
        public int iColor { get; set; }
        public List<int> lstSN { get; set; }
    }

    /// <summary>
    /// The two lists are not created here, so a new instance has both as null until a caller
    /// assigns them; ARGB20EffCfg gathers these groups alongside a total LED count.
    /// </summary>
    public class LedGroupInfo
    {
        public int iGroup { get; set; }
        public int iLedMode { get; set; }
        public int iLedColor { get; set; }
        public int iSpLv { get; set; }
        public int iBriLv { get; set; }
        public List<SectionInfo> lstSectionInfo { get; set; }
        public List<ExpectColor> lstExpColor { get; set; }
    }

    /**************************個人燈效介面定義區 Start*************************/
    public class Gen2StripInfo
    {
        /// <summary>
        /// LedsOfStrip is a separate list, and nothing here keeps numStrip equal to its Count or
        /// totalLeds equal to its sum, so a reader should not assume they agree.
        /// </summary>
        public int numStrip { get; set; }
        public int totalLeds { get; set; }
        public List<int> LedsOfStrip { get; set; }
    }

    public class LED_Ellipse
    {
        public int Group { get; set; }
        public int Mode { get; set; }
        public int Color { get; set; }
        public int SpeedLv { get; set; }
        public int BrightnessLv { get; set; }
    }

    public class Gen2StripCfg
    {
        public int SupportFlag { get; set; }
        public int Header0IsMatch { get; set; }
        public int Header1IsMatch { get; set; }
        public int Header2IsMatch { get; set; }
        public int Header3IsMatch { get; set; }
        public int Header4IsMatch { get; set; }

    }

    public class ARGB20EffCfg
    {
        public int totalLEDs { get; set; }
        public List<LedGroupInfo> ledGroupInfos { get; set; }
    }
    /**************************個人燈效介面定義區 End************************/


    public class RgbZoneDesc
    {
        public int znIndex { get; set; }
        public string znDesc { get; set; }
    }

    /// <summary>
    /// For one zone value, maps string keys to PatternType entries; NB_InitInfo keeps a list of
    /// these in lstRgbZoneSuppModes.
    /// </summary>
    public class RgbZoneSuppModes
    {
        public int iRgbZone { get; set; }
        public Dictionary<string, PatternType> lstSuppModes { get; set; }
    }

    public class NB_InitInfo
    {
        public int iDevId { get; set; }
        public int iModel { get; set; }
        public int iRgbConfig { get; set; }
        public int iRgbFuncType { get; set; }
        public int iKbLayoutType { get; set; }
        /// <summary>
        /// uPid1 and uPid2 are UInt16, the same type as the ProductID parameter of the InvkGHidApi
        /// calls, so they can be passed there without a cast.
        /// </summary>
        public ushort uPid1 { get; set; }
        public ushort uPid2 { get; set; }
        public string szDeviceName { get; set; }
        public string szMcu1_FwVersion { get; set; }
        public string szMcu2_FwVersion { get; set; }
        public List<RgbZoneSuppModes> lstRgbZoneSuppModes { get; set; }
    }
        
    /**************************個人燈效介面定義區 Start*************************/

    public class NbRgbCmdForm1
    {//iRgbZone: 0-所有燈效區,1-鍵盤燈,2-燈條,4-風扇,8-背景柔光燈
        /// <summary>
        /// The zone codes listed above use the same values as NB_RgbZoneCfg's 1, 2, 4 and 8, so
        /// those constants can be assigned here directly.
        /// </summary>
        public int iRgbZone { get; set; }
        public int RgbMode { get; set; } //NB_RgbPattern
        /** Color index 0 ~ 3, max is 4
            * 0xFF indicates not use.
            * 當選擇 "Fixed Color" 的效果時，”燈條”使用 ColorIdx0，
            * 燈條"Breath", "Color Cycle", "Wave Mode"
            *     "Cymotion", "Meteor", "Starry", "Gradient" 使用 ColorIdx0 ~ ColorIdx3
            *     其他燈條效果則不會使用到 ColorIdx0 ~ ColorIdx3 。
            * 當選擇 "Fixed Color" 的效果時，”風扇”使用 ColorIdx0，
            * 風扇"Breath", "Color Cycle", "Wave Mode"
            *     "Cymotion", "Meteor", "Starry", "Gradient" 使用 ColorIdx0 ~ ColorIdx3
            *     其他風扇效果則不會使用到 ColorIdx0 ~ ColorIdx3 。
        */
        public byte colorIndex0 { get; set; }
        public byte colorIndex1 { get; set; }
        public byte colorIndex2 { get; set; }
        public byte colorIndex3 { get; set; }
        /** Color value setting for each ColorIdx, which is RGB in UINT32 format.
            * Note: 當選擇 Fixed Color 為燈效時，ColorValue0 指 ”鍵盤燈” 所使用的 顏色
            *       鍵盤一般燈效不使用 ColorValue0。
            * Note: ColorValue1-3 除了當選擇 Type-C 時有包含透明色，其餘不允許包含透明色。
            *       ColorValue1 ~ 3 指定為 0xFF000000 (即保留)
            *       第一組顏色不能為黑色
        */
        public int colorValue0 { get; set; }
        /// <summary>
        /// The color values are signed ints although described as UINT32, so 0xFF000000 reads back
        /// here as -16777216; cast to uint before comparing against hex constants or shifting out
        /// channels.
        /// </summary>
        public int colorValue1 { get; set; }
        public int colorValue2 { get; set; }
        public int colorValue3 { get; set; }
        /** Speed Level Select 
            * UINT32 0,1,2,3
        */
        public int speedLevel { get; set; }
        /** 驅動亮度調節設置: (新定義)
            *  UINT32 0,1,2,3,4,5,6,7 
            * Lv7 mapping Lv3, Lv6 mapping Lv2... and 以此類推
        */
        public int brightnessLevel { get; set; }
        /**  運動頭方向設置: (新定義)
        *    UINT32 0:--> 1:<--
        */
        public int direction { get; set; } //EffectDirection
    }

    public class NbRgbDataForm1
    {//iRgbZone: 0-所有燈效區,1-鍵盤燈,2-燈條,4-風扇,8-背景柔光燈
        public int iRgbZone { get; set; }
        public int RgbMode { get; set; } //NB_RgbPattern
        /** Color index 0 ~ 3, max is 4
            * 0xFF indicates not use.
            * 當選擇 "Fixed Color" 的效果時，”燈條”使用 ColorIdx0，
            * 燈條"Breath", "Color Cycle", "Wave Mode"
            *     "Cymotion", "Meteor", "Starry", "Gradient" 使用 ColorIdx0 ~ ColorIdx3
            *     其他燈條效果則不會使用到 ColorIdx0 ~ ColorIdx3 。
            * 當選擇 "Fixed Color" 的效果時，”風扇”使用 ColorIdx0，
            * 風扇"Breath", "Color Cycle", "Wave Mode"
            *     "Cymotion", "Meteor", "Starry", "Gradient" 使用 ColorIdx0 ~ ColorIdx3
            *     其他風扇效果則不會使用到 ColorIdx0 ~ ColorIdx3 。
        */
        public byte colorIndex0 { get; set; }
        public byte colorIndex1 { get; set; }
        public byte colorIndex2 { get; set; }
        public byte colorIndex3 { get; set; }
        /** Color value setting for each ColorIdx, which is RGB in UINT32 format.
            * Note: 當選擇 Fixed Color 為燈效時，ColorValue0 指 ”鍵盤燈” 所使用的 顏色
            *       鍵盤一般燈效不使用 ColorValue0。
            * Note: ColorValue1-3 除了當選擇 Type-C 時有包含透明色，其餘不允許包含透明色。
            *       ColorValue1 ~ 3 指定為 0xFF000000 (即保留)
            *       第一組顏色不能為黑色
        */
        public int colorValue0 { get; set; }
        public int colorValue1 { get; set; }
        public int colorValue2 { get; set; }
        public int colorValue3 { get; set; }
        /** Speed Level Select 
            * UINT32 0,1,2,3
        */
        public int speedLevel { get; set; }
        /** 驅動亮度調節設置: (新定義)
            *  UINT32 0,1,2,3,4,5,6,7 
            * Lv7 mapping Lv3, Lv6 mapping Lv2... and 以此類推
        */
        public int brightnessLevel { get; set; }
        /// <summary>
        /// A second brightness level kept beside brightnessLevel; the copy constructor copies it
        /// too, and the 0 to 7 range note above is written for brightnessLevel only.
        /// </summary>
        public int brightnessLevelDc { get; set; }
        /**  運動頭方向設置: (新定義)
        *    UINT32 0:--> 1:<--
        */
        //彩虹波浪
        public int rbowave_direction { get; set; } //EffectDirection
        //螺旋影像: 0x00:順時針, 0x01:逆時針
        public int spiral_direction { get; set; } //EffectDirection

        public NbRgbDataForm1() { }
        /// <summary>
        /// Copies each field by hand. All of them are value types, so the new instance shares
        /// nothing with other. Any field added to this class must also be added here, or Clone will
        /// silently reset it to its default.
        /// </summary>
        public NbRgbDataForm1(NbRgbDataForm1 other)
        {
            if (other == null) return;
            this.iRgbZone = other.iRgbZone;
            this.RgbMode = other.RgbMode;
            this.colorIndex0 = other.colorIndex0;
            this.colorIndex1 = other.colorIndex1;
            this.colorIndex2 = other.colorIndex2;
            this.colorIndex3 = other.colorIndex3;
            this.colorValue0 = other.colorValue0;
            this.colorValue1 = other.colorValue1;
            this.colorValue2 = other.colorValue2;
            this.colorValue3 = other.colorValue3;
            this.speedLevel = other.speedLevel;
            this.brightnessLevel = other.brightnessLevel;
            this.brightnessLevelDc = other.brightnessLevelDc;
            this.rbowave_direction = other.rbowave_direction;
            this.spiral_direction = other.spiral_direction;
        }
        public NbRgbDataForm1 Clone()
        {
            return new NbRgbDataForm1(this);
        }
    }

    public class NbProfForm1
    {
        //btProfileType: 為 0 指 Pannel 端
        public int iProfileType { get; set; }
        /** 設置區域是否為同步狀態，設置是否有效
            * 1 - sync 
            * 0 - No sync
        */
        public int iSyncFlag { get; set; }
        /** 此訊息只代表 Setting 的區域 NB_RgbZonCfg 
            * constant NB_RgbZonCfg.KEYBOARD = 1;
            * constant NB_RgbZonCfg.LIGHTBAR = 2;
            * constant NB_RgbZonCfg.FAN = 4; //=STRIP
            * constant NB_RgbZonCfg.LOGO = 8; //=SUPP
        */
        public int iZoneSel { get; set; }
        /** 操作方式 OpCode_NbDef: eOpMode_Save=0, eOpMode_Apply=1;
            * 設置是相當於 saveSetting.
            * 應用設置是相當於 applySetting.
        */
        public int iOperation { get; set; }
        public int iPwrSavingSw { get; set; }
        public int iPwrSavingSwDc { get; set; }
        public List<NbRgbDataForm1> lstRgbData { get; set; }

        public NbProfForm1() { }
        /// <summary>
        /// A deep copy: each zone entry is rebuilt through NbRgbDataForm1's copy constructor, so
        /// editing a zone on the clone leaves the source profile unchanged. A null list stays null
        /// rather than becoming empty.
        /// </summary>
        public NbProfForm1(NbProfForm1 other)
        {
            if (other == null) return;
            this.iProfileType = other.iProfileType;
            this.iSyncFlag = other.iSyncFlag;
            this.iZoneSel = other.iZoneSel;
            this.iOperation = other.iOperation;
            this.iPwrSavingSw = other.iPwrSavingSw;
            this.iPwrSavingSwDc = other.iPwrSavingSwDc;
            if (other.lstRgbData != null)
            {
                this.lstRgbData = new List<NbRgbDataForm1>();
                foreach (NbRgbDataForm1 tmp in other.lstRgbData)
                {
                    // A null entry in the source list becomes a default-valued NbRgbDataForm1
                    // here, not null, because that copy constructor returns early on null instead
                    // of failing.
                    this.lstRgbData.Add(new NbRgbDataForm1(tmp));
                }
            }
            else
            {
                this.lstRgbData = null;
            }
        }
        public NbProfForm1 Clone()
        {
            return new NbProfForm1(this);
        }
    }

    /// <summary>
    /// This class has no copy constructor or Clone, so copying a whole profile set means cloning
    /// each NbProfForm1 in lstNbProfForm1 one by one.
    /// </summary>
    public class NbRgbProfile
    {
        //btProfileType: 為 0 指 Pannel 端, 為 1 指 User Define Profile
        public int iProfileType { get; set; }
        public int iProfSelected { get; set; }
        public List<NbProfForm1> lstNbProfForm1 { get; set; }
    }
    /**************************個人燈效介面定義區 End************************/


    public class RgbDevice
    {
        /** 設備類型 DEV_RGB:1, DEV_DEBUG:2
            * constant Rgb_DevType.DEV_RGB = 1;
            * constant Rgb_DevType.DEV_DEBUG = 2;
        */
        public int iDevType { get; set; }
        public int iDevId { get; set; }
        public int iSyncFlag { get; set; }
        public string szDevName { get; set; }
        /// <summary>
        /// The dictionary is whatever the caller assigns; an instance starts with it as null.
        /// </summary>
        public Dictionary<string, string> devInfos { get; set; }
    }

    public class NbRgbProfileV1
    {
        public int iSyncDevs { get; set; }
        public int iSyncRgbMode { get; set; }
        public int iSyncRgbColor { get; set; }
        public int iSyncSpeedLv { get; set; }
        public int iSyncBriLv { get; set; }
        public List<RgbDevice> lstRgbDevices { get; set; }

        public NbRgbProfileV1() { }
        public NbRgbProfileV1(NbRgbProfileV1 other)
        {
            if (other == null) return;
            this.iSyncDevs = other.iSyncDevs;
            this.iSyncRgbMode = other.iSyncRgbMode;
            this.iSyncRgbColor = other.iSyncRgbColor;
            this.iSyncSpeedLv = other.iSyncSpeedLv;
            this.iSyncBriLv = other.iSyncBriLv;
            if (other.lstRgbDevices != null)
            {
                this.lstRgbDevices = new List<RgbDevice>();
                foreach (RgbDevice tmp in other.lstRgbDevices)
                {
                    // The list is new, so adding or removing devices on the clone leaves the
                    // source list alone. Each RgbDevice, however, is the same object, so changing
                    // a device's fields through one profile shows in the other.
                    this.lstRgbDevices.Add(tmp);
                }
            }
            else
            {
                this.lstRgbDevices = null;
            }
        }
        public NbRgbProfileV1 Clone()
        {
            return new NbRgbProfileV1(this);
        }
    }

    /// <summary>
    /// Each value is a separate bit, so a set of zones fits in one int: KEYBOARD | STRIP is 5, and
    /// 5 &amp; LIGHTBAR is 0. They are static fields, not const, so they cannot serve as switch
    /// case labels or attribute arguments.
    /// </summary>
    public class NB_RgbZoneCfg
    {
        public static int KEYBOARD = 1;
        public static int LIGHTBAR = 2;
        public static int STRIP = 4;
        public static int LOGO = 8;
    }

    /**************************個人鍵位燈效介面定義區 Start*************************/
    public class PerkeyCmdForm1
    {//iRgbZone: 1:鍵盤
        /// <summary>
        /// Here the index and the keys are strings; PerkeyCmdForm2 holds an index and keys as ints
        /// instead.
        /// </summary>
        public string perKeyIdx { get; set; }
        public List<string> szkeys { get; set; }
        public int iColor { get; set; }
    }

    public class PerkeyCmdForm2
    {//iRgbZone: 1:鍵盤
        public int iPerkeyIdx { get; set; }
        public List<int> iKeys { get; set; }
        /// <summary>
        /// A new instance reports -1 for the color until one is set, and this initializer also runs
        /// before every constructor body below.
        /// </summary>
        public int iColor { get; set; } = -1;

        public PerkeyCmdForm2()
        {
            iKeys = new List<int>();
        }

        public PerkeyCmdForm2(int iPerkeyIdx, int iColor, List<int> iKeys)
        {
            this.iPerkeyIdx = iPerkeyIdx;
            // Copies the caller's list, so later edits to the argument do not reach this command;
            // a null argument becomes an empty list.
            this.iKeys = iKeys != null ? new List<int>(iKeys) : new List<int>();
            this.iColor = iColor;
        }

        public PerkeyCmdForm2(PerkeyCmdForm2 other)
        {
            // With a null source the property initializer has still run, so the result has iColor
            // -1, iPerkeyIdx 0 and iKeys null. That differs from the parameterless constructor,
            // which gives an empty list.
            if (other == null) return;
            iPerkeyIdx = other.iPerkeyIdx;
            iKeys = other.iKeys != null ? new List<int>(other.iKeys) : new List<int>();
            iColor = other.iColor;
        }

        public PerkeyCmdForm2 Clone()
        {
            return new PerkeyCmdForm2(this);
        }

    }
    /**************************個人鍵位燈效介面定義區 End************************/

    public class RgbDevInfo
    {
        public int iDevType { get; set; }
        public int iSuppDL { get; set; }
        public string szDevName { get; set; }
    }

    public class KB3ZoneRGB
    {
        public int iLeftZoneColor { get; set; }
        public int iMidZoneColor { get; set; }
        public int iRightZoneColor { get; set; }

        public KB3ZoneRGB() { }
        public KB3ZoneRGB(int iLeft, int iMid, int iRight)
        {
            this.iLeftZoneColor = iLeft;
            this.iMidZoneColor = iMid;
            this.iRightZoneColor = iRight;
        }

        /// <summary>
        /// All three colors are ints, so this copy is fully independent of other.
        /// </summary>
        public KB3ZoneRGB(KB3ZoneRGB other)
        {
            if (other == null) return;
            this.iLeftZoneColor = other.iLeftZoneColor;
            this.iMidZoneColor = other.iMidZoneColor;
            this.iRightZoneColor = other.iRightZoneColor;
        }
        public KB3ZoneRGB Clone()
        {
            return new KB3ZoneRGB(this);
        }
    }

    public class MonochromeKB
    {
        public int iAcLightOn { get; set; }
        public int iAcPwrSaving { get; set; }
        public int iDcLightOn { get; set; }
        public int iDcPwrSaving { get; set; }

        public MonochromeKB() { }
        /// <summary>
        /// The parameters are four ints in AC-light, AC-saving, DC-light, DC-saving order; swapping
        /// two still compiles, so match this order at call sites.
        /// </summary>
        public MonochromeKB(int iAcLightOn, int iAcPwrSaving, int iDcLightOn, int iDcPwrSaving)
        {
            this.iAcLightOn = iAcLightOn;
            this.iAcPwrSaving = iAcPwrSaving;
            this.iDcLightOn = iDcLightOn;
            this.iDcPwrSaving = iDcPwrSaving;
        }

        public MonochromeKB(MonochromeKB other)
        {
            if (other == null) return;
            this.iAcLightOn = other.iAcLightOn;
            this.iAcPwrSaving = other.iAcPwrSaving;
            this.iDcLightOn = other.iDcLightOn;
            this.iDcPwrSaving = other.iDcPwrSaving;
        }
        public MonochromeKB Clone()
        {
            return new MonochromeKB(this);
        }
    }

    /**************************個人鍵盤燈效介面定義區 Start*************************/
    public class PkSetting
    {
        public int iColor { get; set; }
        public List<int> KeyMatrixIdxs { get; set; }

        /// <summary>
        /// Leaves KeyMatrixIdxs null, unlike the other constructors, which always create a list;
        /// code that adds keys after using this constructor must create the list first.
        /// </summary>
        public PkSetting(){}
        public PkSetting(int iColor)
        {
            this.iColor = iColor;
            this.KeyMatrixIdxs = new List<int>();
        }
        public PkSetting(int iColor, List<int> KeyMatrixIdxs )
        {
            this.iColor = iColor;
            // The argument list is copied, so the caller can reuse or change it afterwards without
            // affecting this setting.
            this.KeyMatrixIdxs = KeyMatrixIdxs != null ? new List<int>(KeyMatrixIdxs) : new List<int>();
        }

        public PkSetting(PkSetting other)
        {
            if (other == null ) return;
                this.iColor = other.iColor;
            this.KeyMatrixIdxs = other.KeyMatrixIdxs != null ? new List<int>(other.KeyMatrixIdxs) : new List<int>();
        }

        public PkSetting Clone()
        {
            return new PkSetting(this);
        }
    }

    public class PkDataForm1
    {
        /// <summary>
        /// An instance not given an index starts at 0x33, and that includes a copy made from a null
        /// source.
        /// </summary>
        public int iPkInedx { get; set; } = 0x33;
        public List<PkSetting> PkDatas { get; set; }

        public PkDataForm1()
        {
            PkDatas = new List<PkSetting>();
        }

        public PkDataForm1(int iPkInedx)
        {
            this.iPkInedx = iPkInedx;
            this.PkDatas = new List<PkSetting>();
        }

        public PkDataForm1(PkDataForm1 other)
        {
            // Returning here leaves PkDatas null, because only the other constructors create the
            // list.
            if ( other == null) return;
            this.iPkInedx = other.iPkInedx;
            // ConvertAll runs Clone on each PkSetting, so the copy owns its settings and their key
            // lists, while null entries stay null through the ?. operator.
            this.PkDatas = other.PkDatas != null ? new List<PkSetting>(other.PkDatas.ConvertAll(x => x?.Clone())) : new List<PkSetting>();
        }

        public PkDataForm1 Clone()
        {
            return new PkDataForm1(this);
        }
    }


    public class PkCfgForm1
    {
        public int iPkIdx { get; set; }
        public List<int> iKeys { get; set; }
        public int iColor { get; set; } = -1;
        public string szBinFile { get; set; } = string.Empty;

        public PkCfgForm1() { }

        public PkCfgForm1(int iPkIdx, int iColor, string szBinFile)
        {
            this.iPkIdx = iPkIdx;
            this.iKeys = new List<int>();
            this.iColor = iColor;
            // szBinFile takes the argument as given, so passing null replaces the string.Empty
            // default with null.
            this.szBinFile = szBinFile;
        }

        public PkCfgForm1(PkCfgForm1 other)
        {
            if (other == null) return;
            this.iPkIdx = other.iPkIdx;
            // Unlike PkSetting and PerkeyCmdForm2, a null iKeys is copied as null rather than
            // replaced by an empty list. The parameterless constructor also leaves it null, so
            // readers must check before iterating.
            this.iKeys = other.iKeys != null ? new List<int>(other.iKeys) : null;
            this.iColor = other.iColor;
            this.szBinFile = other.szBinFile;
        }

        public PkCfgForm1 Clone()
        {
            return new PkCfgForm1(this);
        }
    }
    /**************************個人鍵盤燈效介面定義區 End************************/

    class CommonData
    {
    }

    /// <summary>
    /// The library is found and loaded on the first call to any of these methods, not at startup. A
    /// missing DLL surfaces then as DllNotFoundException, and a missing export as
    /// EntryPointNotFoundException.
    /// </summary>
    public class InvkGHidApi
    {
        private const string ModuleName = "GHidApi.dll";

        /// <summary>
        /// Cdecl must match the native exports' calling convention. ExactSpelling stops the
        /// marshaler from trying A or W suffixed names, so each entry point must be exported under
        /// exactly the name given. LengthInfo is [Out], so the caller passes an allocated array for
        /// the native side to fill.
        /// </summary>
        [DllImport(ModuleName, EntryPoint = "dllexp_ConnectDevice", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConnectDevice(UInt16 VendorID, UInt16 ProductID, UInt16 CustomDeviceUP, UInt16 CustomDeviceP, [Out] HID_ReportByteLengt[] LengthInfo);

        [DllImport(ModuleName, EntryPoint = "dllexp_DisconnectDevice", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DisconnectDevice(UInt16 VendorID, UInt16 ProductID, Byte DeviceNum);

        /// <summary>
        /// devList is likewise [Out], so the caller allocates it before the call and the native
        /// code writes the connected entries into it.
        /// </summary>
        [DllImport(ModuleName, EntryPoint = "dllexp_GetConnectedList", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetConnectedList(UInt16 VendorID, UInt16 ProductID, [Out] Connected_Devices[] devList);

        /// <summary>
        /// DataSize is a Byte, so one call can describe at most 255 bytes. It should not exceed
        /// Data.Length, since the native side receives only a pointer to the array and cannot see
        /// its length.
        /// </summary>
        [DllImport(ModuleName, EntryPoint = "dllexp_WriteDataToDevice", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WriteDataToDevice(UInt16 VendorID, UInt16 ProductID, Byte DeviceNum, Byte[] Data, Byte DataSize);

        /// <summary>
        /// A byte array is blittable and is pinned for the call, so bytes the native side writes
        /// land directly in the caller's buffer; allocate at least DataSize bytes before calling.
        /// </summary>
        [DllImport(ModuleName, EntryPoint = "dllexp_ReadDataFromDevice", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ReadDataFromDevice(UInt16 VendorID, UInt16 ProductID, Byte DeviceNum, Byte[] Data, Byte DataSize);

    }
}
