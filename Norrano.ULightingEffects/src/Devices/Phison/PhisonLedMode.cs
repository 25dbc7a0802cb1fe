namespace Norrano.ULightingEffects.Devices.Phison
{
    /// <summary>
    /// Represents a Lighting mode for storage.
    /// </summary>
    internal enum PhisonLedMode
    {
        /// <summary>
        /// LEDs off.
        /// </summary>
        OFF = 0,
        /// <summary>
        /// Still LEDs are always active.
        /// </summary>
        Still,
        /// <summary>
        /// Pulse(breath) effect.
        /// </summary>
        Breath,
        /// <summary>
        /// Flash has the implicit value 3, one after Breath; later members also follow in order up
        /// to DoubleFlash = 6.
        /// </summary>
        Flash,
        /// <summary>
        /// Select the preferred mode based on the storage activity.
        /// </summary>
        Auto,
        /// <summary>
        /// Wave LED.
        /// </summary>
        Wave,
        /// <summary>
        /// Flickering effect.
        /// </summary>
        DoubleFlash,
        /// <summary>
        /// Invalid mode.
        /// </summary>
        Unspecified = 0xff
    };

    
}
