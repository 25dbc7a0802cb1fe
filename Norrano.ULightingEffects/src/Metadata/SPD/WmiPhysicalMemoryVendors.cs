namespace Norrano.ULightingEffects.Metadata.SPD
{
    /// <summary>
    /// Values are numeric vendor codes compared against memory data, not ordinal positions.
    /// </summary>
    public enum WmiPhysicalMemoryVendors
    {
        /// <summary>
        /// Zero means no matching vendor.
        /// </summary>
        None = 0,
        Kingston = 152
    }
}
