namespace Norrano.ULightingEffects.Devices.Norrano.MemoryModule
{
    /// <summary>
    /// Represents a peripheral device type.
    /// </summary>
    public enum Peripheral_Device:byte
    {
        /// <summary>
        /// Invalid device.
        /// </summary>
        Unknown_Device = 0,
        /// <summary>
        /// The byte values are device codes rather than a sequence, so they must not be renumbered
        /// or reordered.
        /// </summary>
        DDR = 0xCE,
        PCIe_SSD_Card = 0xCC,
        MDot2_SSD = 0xCA
    };

    /// <summary>
    /// Represents a Lighting mode for memory device.
    /// </summary>
    public enum Peripheral_LedMode:byte
    {
        /// <summary>
        /// Invalid Lighting option.
        /// </summary>
        Null = 0x00,
        /// <summary>
        /// Set device always light.
        /// </summary>
        Static = 0x01,
        /// <summary>
        /// Set device breathing light, pulse on/off effect.
        /// </summary>
        Pulse = 0x02,
        /// <summary>
        /// Set device flash light when device volatage change.
        /// </summary>
        Flash = 0x03,
        /// <summary>
        /// Values 0x01 to 0x07 are the memory device effects and must keep their numbers.
        /// </summary>
        ColorCycle = 0x04,
        Meteor = 0x05,
        Wave = 0x06,
        Ripple = 0x07,
        //For Norrano peripheral mode
        DFlash =100,
        Breath_Wave = 101, 
        Meteor_Mono = 102,
        Ripple_Mono = 103,
        Breath_Wave_V2 = 104,
        /// <summary>
        /// 0xff is a sentinel meaning the current effect is left unchanged; it must stay distinct
        /// from every real mode.
        /// </summary>
        KeepCurrentMode = 0xff,
    };

    /// <summary>
    /// Represents a Lighting option for memory device manufacturer
    /// </summary>
    public enum Peripheral_Manufacturer : int
    {
        /// <summary>
        /// Invalid manufacturer.
        /// </summary>
        Unknown_Manufacturer=0,
        /// <summary>
        /// Manufacturer codes are compared as raw ints, so new vendors need a fresh value rather
        /// than a reused one.
        /// </summary>
        TeamGroup = 0x01,
        LiteOn = 0x02,
        VColor = 0x03,
        Norrano = 0x04
    };
}
