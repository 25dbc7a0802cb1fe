// Types that part 001 uses and that stood nowhere in the first commit.

namespace RgbMotherboard
{
    /// <summary>Result of the SMBus controller's initialisation (InvkSMBCtrl.uInitialed).</summary>
    internal enum uResult
    {
        SUCCESS = 0,
        ERROR_INVALID_OPERATION = 0x10DD,
    }

    /// <summary>Win32 result codes that the MCU classes return.</summary>
    internal static class MemInstanceNum
    {
        internal const uint ERROR_INVALID_OPERATION = 0x10DD;
    }

    /// <summary>Device index that RGB_Motherboard reports as DevId, as RGB_Motherboard.StripQueriesAndInitial.NumbersCopy.cs and .WholeClassCopy.cs number it.</summary>
    enum DeviceIndex : uint
    {
        MB_8297 = 0x01000001,
        MB_5666 = 0x01000002,
        MB_IT86xx_RGBHeader = 0x01000003,
        MB_MIX_IT8297IT5666 = 0x01000004,
        MB_IT86xx_ARGBHeader = 0x01000005,
    }

    /// <summary>Mode bits of the LED id (LedIdv4) that ModeSupport tests.</summary>
    enum LedModeSupport : uint
    {
        Breath = 0x001, Beat = 0x002, Auto = 0x004, Flash = 0x008, Random = 0x010,
        Wave = 0x020, DFlash = 0x040, Wave2 = 0x080, Wave3 = 0x100,
    }

    /// <summary>Zone kinds of the IT86xx LED I/O control: the headers are divisions 2 and 3, channels 0 and 1 (IocScenesTask).</summary>
    enum DivType { motherboard = 0, led_header1 = 2, led_header2 = 3 }

    /// <summary>Light modes kept in the user data xml.</summary>
    enum LIGHT_MODE { LED_DFLASH = 50, LED_MARQUEE = 71 }

    /// <summary>Connector type of a layout zone (led_type attribute).</summary>
    enum LED_TYPE { TYPE_1_3P = 1, TYPE_4P = 4 }

    static class APP_DEF
    {
        /// <summary>Gen2 (ARGB 2.0) headers 1 and 2, as scan and effect flags.</summary>
        internal const int ARGB_V2_1 = 0x01;
        internal const int ARGB_V2_2 = 0x02;
    }

    /// <summary>Gen2StripCfg.SupportFlag bits.</summary>
    enum Gen2StripSuppFlag { Strip_0 = 0x01, Strip_1 = 0x02, Strip_2 = 0x04, Strip_3 = 0x08, Strip_4 = 0x10 }
}

namespace RgbMotherboard.IT8297_5702
{
    /// <summary>HID command bytes of the IT8297/IT5702 that have a name.</summary>
    enum MCU_CMD_8297 : byte
    {
        CMD_SET_DLED = 0x34,
        CMD_OUT_LED0 = 0x58,
        CMD_OUT_LED1 = 0x59,
        CMD_OUT_LED2 = 0x62,
        CMD_OUT_LED3 = 0x63,
        CMD_OUT_LED4 = 0x64,
    }

    static class MCU_LedCtrlBy
    {
        /// <summary>First controller with digital LED outputs 2 to 4.</summary>
        internal const LED_CTRL_BY Ag02_DLedC1E3 = LED_CTRL_BY.IT5702;
    }

    /// <summary>Bits of Enable_DLedStripCtrl, one per digital LED output.</summary>
    static class RGB_8297_StripSel
    {
        internal const int OUT1 = 0x01, OUT2 = 0x02, OUT3 = 0x04, OUT4 = 0x08, OUT5 = 0x10;
    }

    enum COLOR_BYTE { BYTE_PER_LED = 3 }
}
