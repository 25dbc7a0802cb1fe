/*
 * Lists the result codes of bus initialization: zero is success, and each nonzero value names the
 * step that failed, from finding the device through enabling I2C.
 */
namespace Norrano.ULightingEffects.Devices.Sonix.MemoryModule
{
    /// <summary>
    /// Report funtions results.
    /// </summary>
    internal enum E_InitializeResult : uint
    {
        e_InitializeSuccess = 0,
        e_InitializeOlsFail = 1,
        e_FindDeviceFail = 2,
        e_ReadVendorIDFail = 3,
        e_ReadDeviceIDFail = 4,
        e_ReadSMBBaseAddressFail = 5,
        e_SetIOSpaceEnableFail = 6,
        e_SetI2CEnableFail = 7
    };

}
