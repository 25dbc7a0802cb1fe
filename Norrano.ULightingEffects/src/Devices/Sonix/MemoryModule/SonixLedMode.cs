/*
 * Numbers the lighting effects of one memory controller family; values 0 to 25 run without gaps,
 * and 0xff marks an unspecified mode, so casting a raw byte from 26 to 254 yields a value that has
 * no named member.
 */
namespace Norrano.ULightingEffects.Devices.Sonix.MemoryModule
{
    /// <summary>
    /// Represents a Lighting mode for memory device.
    /// </summary>
    internal enum SonixLedMode
    {
        TurnOff = 0,
        Static = 1,
        Breathing = 2,
        Strobe = 3,
        Spectrum256 = 4,
        Rainbow = 5,
        Breathing_Spectrum12 = 6,
        Meteor = 7,
        Meteor_Spectrum12 = 8,
        Wave = 9,
        Wave_Spectrum12 = 10,
        Wave_Spectrum256 = 11,
        Spectrum_Rainbow = 12,
        Random_Spectrum12 = 13,
        Breathing_B = 14,
        Music = 15,
        Static_8 = 16,
        Gradien = 17,
        Gradien_Spectrum12 = 18,
        River = 19,
        Rainbow_B = 20,
        Static_RGBW = 21,
        Staggered = 22,
        Staggered_Spectrum12 = 23,
        Rainbow_C = 24,
        Rainbow_D = 25,
        /// <summary>
        /// Invalid mode.
        /// </summary>
        Unspecified = 0xff
    };
}
