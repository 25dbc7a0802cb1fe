namespace Norrano.ULightingEffects.Devices.Kingston.MemoryModule
{
    /// <summary>
    /// LED Light Effect Definition ver 4.x
    /// </summary>
    internal enum KingstonLedModeV4
    {
        /// <summary>
        /// Invalid mode.
        /// </summary>
        Unknown=-1,
        /// <summary>
        /// Keep current mode.
        /// </summary>
        KeepCurrentMode=0x0,
        /// <summary>
        /// Turn off.
        /// </summary>
        Off=0x1,
        /// <summary>
        /// Day (Red) to night (Light purple).
        /// </summary>
        Running=0x2,
        /// <summary>
        /// Fade in/out.
        /// </summary>
        Breath=0x3,
        /// <summary>
        /// Color cycle.
        /// </summary>
        ColorCycle=0x4,
        /// <summary>
        /// Back to back.
        /// </summary>
        Rainbow=0x5,
        /// <summary>
        /// Alternate colors.
        /// </summary>
        Blink=0x6,
        /// <summary>
        /// for every 2nd LED.
        /// </summary>
        DBlink=0x7,
        /// <summary>
        /// Fire work.
        /// </summary>
        Meteor=0x8,
        /// <summary>
        /// 10 Color Static LED.
        /// </summary>
        Static=0x9,
    };

    /// <summary>
    /// LED Light Effect Definition ver 5.x
    /// </summary>
    internal enum KingstonLedModeV5
    {
        /// <summary>
        /// Invalid mode.
        /// </summary>
        Unknown=-1,
        /// <summary>
        /// Version 5 numbering differs from version 4 (Static is 0x09 there and 0x00 here), so a
        /// mode must be translated rather than cast between the two enums.
        /// </summary>
        Static=0x00,
        Rainbow=0x01,
        Rhythm =0x02,
        Breath=0x03,
        Dynamic=0x04,
        Wind=0x05,
        Rain =0x06,
        Voltage=0x07,
        Countdown =0x08,
        Flame=0x09,
        /// <summary>
        /// Turn off.
        /// </summary>
        Off = 0x0A,
        Flash =0x0B,
        DFlash = 0x0C,
        RacingCar = 0x0D,
        /// <summary>
        /// 0x0E, 0x0F and 0x12 are not defined, so the independent-LED modes start at 0x10.
        /// </summary>
        Static_Independence= 0x10,
        Prism = 0x11,
        Breath_Independence = 0x13,
    };

}
