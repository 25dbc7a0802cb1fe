namespace Norrano.ULightingEffects.Devices.NuvoTon.MemoryModule
{
    /// <summary>
    /// Represents a Lighting mode for Nuvoton device.
    /// </summary>
    internal enum NuvotonLedMode
    {
        /// <summary>
        /// Values 0 to 11 are contiguous effect codes; Off and Unspecified sit at the top of the
        /// byte range, apart from the effects.
        /// </summary>
        Static = 0x00,
        Breathing = 0x01,
        Strobe = 0x02,
        Cycling = 0x03,
        Random = 0x04,
        Wave = 0x05,
        Spring = 6,
        Breathing_Rainbow = 7,
        Strobe_Rainbow=8,
        Water= 9,
        Rainbow=10,
        Double_Strobe=11,
        //Turn Off
        Off =0xFE,
        Unspecified = 0xFF,
    };
}
