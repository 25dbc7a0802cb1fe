namespace RgbMotherboard
{
    /// <summary>
    /// Values 1 to 4 are board-side controllers; values from 1001 up name dedicated lighting chips,
    /// so a range check against 1000 separates the two groups.
    /// </summary>
    enum LED_CTRL_BY
    {
        Unknown		 = 0,
        PCH_IO       = 1,
        IT86xx       = 2,
        IT86xx_ARGB  = 3,

		/// <summary>
		/// Mixed controller setup, numbered right after the board-side types.
		/// </summary>
		MixType1     = 4, 

        /// <summary>Upper bound of the board-side types, the SMBus IT8295 included; USB lighting chips are above it.</summary>
        MazteConv    = 1001,

        IT8295       = 1001,
        IT8297       = 1002,
        IT8297BX      = 1003,
        IT5702       = 1004,
        IT5701       = 1005,

        /// <summary>
        /// Numbered 1006, after IT5701, not next to IT8295 despite the similar name.
        /// </summary>
        IT82950      = 1006,
        IT5711       = 1007,

    }


    /// <summary>
    /// Unknown is -1 so that 0 stays a real type, the single-colour LED.
    /// </summary>
    enum LedType
    {
        Unknown		 = -1,

        //  MONO LED
        MONO_LED     = 0,

        //  ADDRESS LED
        A_LED        = 1,

        //  DIGITAL LED
        D_LED        = 2,

        //  Address LED strip
        A_STRIP      = 3,

        //  Digital LED strip
        D_STRIP      = 4,


        //  Digital LED with IO Shared
        IO_SH_D_LED  = 5,

        //  IT86xx ADDRESS LED
        IT86xx_A_LED = 6,

        //  IT86xx Mono LED
        IT86xx_MONO_LED = 7,

        //  IT86xx ADDRESS LED strip
        IT86xx_A_STRIP = 8,

        //  IT86xx DIGITAL LED strip
        IT86xx_D_STRIP = 9,
    }

    /// <summary>
    /// Unknown is -1 so that 0 stays a real mode, Off.
    /// </summary>
    enum LedMode
    {
        Unknown      = -1,
        Off          = 0,
        DarkOff      = 1,
        StillMode    = 2,
        BreathMode   = 3,
        BeatMode     = 4,

        AutoMode     = 5,
        FlashMode    = 6,
        RandomMode   = 7,
        WaveMode     = 8,

        SceneMode    = 9,
        ConditionMode  = 10,
        DFlashMode   = 11,
        StartSlideMode = 12,
        MeteorMode = 13,
        ShakingMode = 14,
        ExpiosionMode = 15,
        RecoverMode = 16,
        DoubleMeteorMode = 17,
        SWaveMode1 = 18,

        //  USED BY IT8297
        RandomByIT8297 = 19,
        Wave1 = 20,
        Wave2 = 21,
    }
}
