namespace RgbMotherboard.IT8295
{
    /// <summary>
    /// Byte values sent to the IT8295 as the mode selector; 0 to 19 are contiguous chip modes.
    /// </summary>
    enum LMode_8295 : byte
    {
        /// Null
        Null = 0,

        /// Pulse
        Pulse = 1,

        /// Sound
        Music = 2,

        /// Cycle
        Cycle = 3,

        /// Still
        Static = 4,

        /// Flash
        Flash = 5,

        /// Random
        Random = 6,

        /// Smart
        Intelligent = 7,

        /// Transition
        Transition = 8,

        /// Demo
        Demo = 9,

        /// Wave
        Wave = 0xa,

        StarSlide = 11,
        Meteor = 12,
        Shaking = 13,
        Explode = 14,
        Recover = 15,
        DoubleMeteor = 16,
        ColorStack = 17,
        ColorRain = 18,
        AllWave = 19,
        /// Single static colour, used to patch flash modes that run on the beat engine
        SingleStatic = 20,

        //Using for Color In Color Out
        DFlash = 100,

        FlashUseBeatMode = 101,

        DFlashUseBeatMode = 102,

        Off = 103,

        FlashBySw = 104,

        DFlashBySw = 105,

    }

    /// <summary>
    /// Byte-sized so it fits a single command field; 0 turns the pattern off.
    /// </summary>
    enum ArrayPattern : byte
    {
        Off=0,
        Pattern1 = 1,
        Pattern2 = 2,
        Pattern3 = 3,
        Pattern4 = 4,
        Pattern5 = 5,
        Pattern6 = 6,
    }
    enum ArrayCtrl
    {
        None = 0,
        Ver1 = 0x01,

    }

    /// <summary>
    /// Starts at -1 for "no scene"; the rest count up from Still = 0, so inserting a member shifts
    /// every later value.
    /// </summary>
    enum SceneType
    {
        No = -1,
        Still = 0,
        Breath,
        Beat,
        MixColor,
        Flash,
        Off,
        DFlash,
        Wave,
        StarSlide,
        Meteor,
        Shaking,
        Explode,
        Recover,
        DoubleMeteor,
        ColorStack,
        ColorRain,
    }

}
