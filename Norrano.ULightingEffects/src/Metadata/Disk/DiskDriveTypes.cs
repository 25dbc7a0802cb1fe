namespace Norrano.ULightingEffects.Metadata.Disk
{
    /// <summary>
    /// Values are powers of two and can be tested as single bits.
    /// </summary>
    public enum DiskDriveTypes
    {
        None = 0,
        /// <summary>
        /// 128 is bit 7 and 256 is bit 8, so the type needs more than a byte.
        /// </summary>
        SSDModuleM2 = 128,
        PCIeSSDModule = 256
    }
}
