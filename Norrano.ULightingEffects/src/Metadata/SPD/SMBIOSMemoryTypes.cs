namespace Norrano.ULightingEffects.Metadata.SPD
{
    public enum SMBIOSMemoryTypes
    {
        /// <summary>
        /// These numeric values mirror SMBIOS memory type codes and must not be renumbered.
        /// </summary>
        Other = 0x01,
        Unknown = 0x02,
        DDR = 0x12,
        DDR2 = 0x13,
        /// <summary>
        /// Gaps in the sequence are intentional, since only the listed codes are recognised.
        /// </summary>
        DDR4 = 0x1A,
        LPDDR4 = 0x1E,
        DDR5 = 0x22,
        LPDDR5 = 0x23
    }
}
