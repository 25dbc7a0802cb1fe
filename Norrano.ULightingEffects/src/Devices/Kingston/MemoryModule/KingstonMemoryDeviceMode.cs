namespace Norrano.ULightingEffects.Devices.Kingston.MemoryModule
{
    //https://binary.cloud.kingston.com/filer_public/de/36/de36bfec-f71a-49c1-8d5b-9c8aa60e5c8f/kingston_factory_tool_v2.2_application_note.pdf
    /// <summary>
    /// LED Light Effect Definition ver 5.x
    /// </summary>
    internal enum KingstonCommandRegister: byte
    {
        /// <summary>
        /// Invalid command register.
        /// </summary>
        KCR_UNKNOWN = 0xff,
        /// <summary>
        /// Each member is a one-byte register address on the module, so values are fixed by the
        /// device and cannot be renumbered.
        /// </summary>
        KCR_SM_BUS_SETUP_CMD = 0x08,
        /// <summary>
        /// The LED Mode.
        /// </summary>
        KCR_LIGHT_EFFECT_SELECTION = 0x09,
        /// <summary>
        /// Addresses 0x0A and 0x0F to 0x11 are skipped; inserting members in these gaps must not
        /// shift the existing values.
        /// </summary>
        KCR_MASTER_SLAVE_ROLE = 0x0B,
        KCR_DIRECTION = 0x0C,
        KCR_IR_DELAY_TIME = 0x0D,
        KCR_SPEED = 0x0E,
        //-------------------------------------
        // V4/V5 Specific Definition
        //-------------------------------------
        KCR_COLOR_HOLDER_TIMER_MSB = 0x12,
        KCR_COLOR_HOLDER_TIMER_LSB = 0x13,
        /// <summary>
        /// 0~255 in seconds
        /// </summary>
        KCR_COLOR_CHANGE_TIMER_MSB = 0x14,
        /// <summary>
        /// 0~255 in seconds
        /// </summary>
        KCR_COLOR_CHANGE_TIMER_LSB = 0x15,
        /// <summary>
        /// The breath timers and brightness registers occupy 0x16 to 0x1D contiguously, one byte
        /// each.
        /// </summary>
        KCR_BREATH_UP_MID_TIMER = 0x16,
        KCR_BREATH_UP_MAX_TIMER = 0x17,
        KCR_BREATH_DOWN_MID_TIMER = 0x18,
        KCR_BREATH_DOWN_MIN_TIMER = 0x19,
        KCR_BREATH_DOWN_PAUSE_TIMER = 0x1A,
        KCR_BREATH_MAX_BRIGHTNESS = 0x1B,
        KCR_BREATH_MID_BRIGHTNESS = 0x1C,
        KCR_BREATH_MIN_BRIGHTNESS = 0x1D,

        /// <summary>
        /// Norrano Controller Only Support R_BG_LEDClrEN;0x80 
        /// </summary>
        KCR_ALL_MODULE_LED_BRIGHTNESS = 0x20,
        /// <summary>
        /// The RED Background color.
        /// </summary>
        KCR_BG_COLOR_RED = 0x23,
        /// <summary>
        /// The Green Background color.
        /// </summary>
        KCR_BG_COLOR_GREEN = 0x24,
        /// <summary>
        /// The Blue Background color.
        /// </summary>
        KCR_BG_COLOR_BLUE = 0x25,
        /// <summary>
        /// Registers 0x29 to 0x2C are unused between the quick mode and the colour offsets.
        /// </summary>
        KCR_NUMBER_OF_LEDS = 0x26,
        KCR_NUMBER_OF_DIMMS = 0x27,
        KCR_QUICK_MODE = 0x28,
        KCR_RED_OFFSET = 0x2D,
        KCR_GREEN_OFFSET = 0x2E,
        KCR_BLUE_OFFSET = 0x2F,
        /// <summary>
        /// The ten colour slots start at 0x31 and use three consecutive registers each, so slot n
        /// begins at 0x31 + 3n, for example slot 4 at 0x3D; the last slot ends at 0x4E.
        /// </summary>
        KCR_NUMBER_OF_COLORS = 0x30,
        /// <summary>
        /// R of Color 0.
        /// </summary>
        KCR_COLOR0_RED = 0x31,
        /// <summary>
        /// G of Color 0.
        /// </summary>
        KCR_COLOR0_GREEN = 0x32,
        /// <summary>
        /// B of Color 0.
        /// </summary>
        KCR_COLOR0_BLUE = 0x33,
        //-------------------------------------
        /// <summary>
        /// R of Color 1.
        /// </summary>
        KCR_COLOR1_RED = 0x34,
        /// <summary>
        /// G of Color 1.
        /// </summary>
        KCR_COLOR1_GREEN = 0x35,
        /// <summary>
        /// B of Color 1.
        /// </summary>
        KCR_COLOR1_BLUE = 0x36,
        //-------------------------------------
        /// <summary>
        /// R of Color 2.
        /// </summary>
        KCR_COLOR2_RED = 0x37,
        /// <summary>
        /// G of Color 2.
        /// </summary>
        KCR_COLOR2_GREEN = 0x38,
        /// <summary>
        /// B of Color 2.
        /// </summary>
        KCR_COLOR2_BLUE = 0x39,
        //-------------------------------------
        /// <summary>
        /// R of Color 3.
        /// </summary>
        KCR_COLOR3_RED = 0x3A,
        /// <summary>
        /// G of Color 3.
        /// </summary>
        KCR_COLOR3_GREEN = 0x3B,
        /// <summary>
        /// B of Color 3.
        /// </summary>
        KCR_COLOR3_BLUE = 0x3C,
        //-------------------------------------
        /// <summary>
        /// R of Color 4.
        /// </summary>
        KCR_COLOR4_RED = 0x3D,
        /// <summary>
        /// G of Color 4.
        /// </summary>
        KCR_COLOR4_GREEN = 0x3E,
        /// <summary>
        /// B of Color 4.
        /// </summary>
        KCR_COLOR4_BLUE = 0x3F,
        //-------------------------------------
        /// <summary>
        /// R of Color 5.
        /// </summary>
        KCR_COLOR5_RED = 0x40,
        /// <summary>
        /// G of Color 5.
        /// </summary>
        KCR_COLOR5_GREEN = 0x41,
        /// <summary>
        /// B of Color 5.
        /// </summary>
        KCR_COLOR5_BLUE = 0x42,
        //-------------------------------------
        /// <summary>
        /// R of Color 6.
        /// </summary>
        KCR_COLOR6_RED = 0x43,
        /// <summary>
        /// G of Color 6.
        /// </summary>
        KCR_COLOR6_GREEN = 0x44,
        /// <summary>
        /// B of Color 6.
        /// </summary>
        KCR_COLOR6_BLUE = 0x45,
        //-------------------------------------
        /// <summary>
        /// R of Color 7.
        /// </summary>
        KCR_COLOR7_RED = 0x46,
        /// <summary>
        /// G of Color 7.
        /// </summary>
        KCR_COLOR7_GREEN = 0x47,
        /// <summary>
        /// B of Color 7.
        /// </summary>
        KCR_COLOR7_BLUE = 0x48,
        //-------------------------------------
        /// <summary>
        /// R of Color 8.
        /// </summary>
        KCR_COLOR8_RED = 0x49,
        /// <summary>
        /// G of Color 8.
        /// </summary>
        KCR_COLOR8_GREEN = 0x4A,
        /// <summary>
        /// B of Color 8.
        /// </summary>
        KCR_COLOR8_BLUE = 0x4B,
        //-------------------------------------
        /// <summary>
        /// R of Color 9.
        /// </summary>
        KCR_COLOR9_RED = 0x4C,
        /// <summary>
        /// G of Color 9.
        /// </summary>
        KCR_COLOR9_GREEN = 0x4D,
        /// <summary>
        /// B of Color 9.
        /// </summary>
        KCR_COLOR9_BLUE = 0x4E,

        #region Norrano SetMode for LedMode=MCU_SELF_CONTROL (255/0xff)
        //LED 0
        /// <summary>
        /// R of LED 0.
        /// </summary>
        KCR_LED0_RED = 0x50,
        /// <summary>
        /// G of LED 0.
        /// </summary>
        KCR_LED0_GREEN = 0x51,
        /// <summary>
        /// B of LED 0.
        /// </summary>
        KCR_LED0_BLUE = 0x52,
        //LED 1 
        /// <summary>
        /// R of LED 1.
        /// </summary>
        KCR_LED1_RED = 0x53,
        /// <summary>
        /// G of LED 1.
        /// </summary>
        KCR_LED1_GREEN = 0x54,
        /// <summary>
        /// B of LED 1.
        /// </summary>
        KCR_LED1_BLUE = 0x55,
        #endregion
        //LED 2 
        /// <summary>
        /// R of LED 2.
        /// </summary>
        KCR_LED2_RED = 0x56,
        /// <summary>
        /// G of LED 2.
        /// </summary>
        KCR_LED2_GREEN = 0x57,
        /// <summary>
        /// B of LED 2.
        /// </summary>
        KCR_LED2_BLUE = 0x58,
        //LED 3 
        /// <summary>
        /// R of LED 3.
        /// </summary>
        KCR_LED3_RED = 0x59,
        /// <summary>
        /// G of LED 3.
        /// </summary>
        KCR_LED3_GREEN = 0x5A,
        /// <summary>
        /// B of LED 3.
        /// </summary>
        KCR_LED3_BLUE = 0x5B,
        //-------------------------------------
        /// <summary>
        /// Norrano DRAM To Controller;Fan Turbo I2C
        /// </summary>
        KCR_LED4_RED = 0x5C,
        /// <summary>
        /// Norrano DRAM To Controller;Fan Sync I2C
        /// </summary>
        KCR_LED4_GREEN = 0x5D,
        /// <summary>
        /// B of LED 4.
        /// </summary>
        KCR_LED4_BLUE = 0x5E,
        //-------------------------------------
        //LED 5 
        /// <summary>
        /// R of LED 5.
        /// </summary>
        KCR_LED5_RED = 0x5F,
        /// <summary>
        /// G of LED 5.
        /// </summary>
        KCR_LED5_GREEN = 0x60,
        /// <summary>
        /// B of LED 5.
        /// </summary>
        KCR_LED5_BLUE = 0x61,
        //LED 6 
        /// <summary>
        /// R of LED 6.
        /// </summary>
        KCR_LED6_RED = 0x62,
        /// <summary>
        /// G of LED 6.
        /// </summary>
        KCR_LED6_GREEN = 0x63,
        /// <summary>
        /// B of LED 6.
        /// </summary>
        KCR_LED6_BLUE = 0x64,
        //LED 7 
        /// <summary>
        /// R of LED 7.
        /// </summary>
        KCR_LED7_RED = 0x65,
        /// <summary>
        /// G of LED 7.
        /// </summary>
        KCR_LED7_GREEN = 0x66,
        /// <summary>
        /// B of LED 7.
        /// </summary>
        KCR_LED7_BLUE = 0x67,
        //LED 8 
        /// <summary>
        /// R of LED 8.
        /// </summary>
        KCR_LED8_RED = 0x68,
        /// <summary>
        /// G of LED 8.
        /// </summary>
        KCR_LED8_GREEN = 0x69,
        /// <summary>
        /// B of LED 8.
        /// </summary>
        KCR_LED8_BLUE = 0x6A,
        //LED 9 
        /// <summary>
        /// R of LED 9.
        /// </summary>
        KCR_LED9_RED = 0x6B,
        /// <summary>
        /// G of LED 9.
        /// </summary>
        KCR_LED9_GREEN = 0x6C,
        /// <summary>
        /// B of LED 9.
        /// </summary>
        KCR_LED9_BLUE = 0x6D,
        //LED 10 
        /// <summary>
        /// R of LED 10.
        /// </summary>
        KCR_LED10_RED = 0x6E,
        /// <summary>
        /// G of LED 10.
        /// </summary>
        KCR_LED10_GREEN = 0x6F,
        /// <summary>
        /// B of LED 10.
        /// </summary>
        KCR_LED10_BLUE = 0x70,
        //LED 11 
        /// <summary>
        /// R of LED 11.
        /// </summary>
        KCR_LED11_RED = 0x71,
        /// <summary>
        /// G of LED 11.
        /// </summary>
        KCR_LED11_GREEN = 0x72,
        /// <summary>
        /// B of LED 11.
        /// </summary>
        KCR_LED11_BLUE = 0x73
    };

    /// <summary>
    /// Each data value is the ASCII code of the letter noted beside it, written to a register as a
    /// setup handshake byte.
    /// </summary>
    internal enum kingstoneCommandRegisterData : byte
    {
        KCRD_BYPASS = 0x42, //'B';
        KCRD_DONE = 0x44,//'D';
        KCRD_START = 0x53  //'S';
    };


}
