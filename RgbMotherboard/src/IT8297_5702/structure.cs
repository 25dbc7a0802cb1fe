/*
 * Enumerations for the IT8297 family: byte codes for LED strips, the chip kind, and one-bit strip
 * selection flags.
 */
namespace RgbMotherboard.IT8297_5702
{
    enum LED_Strip : byte
    {
        None      = 0x00,
        Strip_0   = 0x58,
        Strip_1   = 0x59,
        Strip_2   = 0x62,
        Strip_3   = 0x63,
        Strip_4   = 0x64,
        Strip_5   = 0x65
    }

    enum McuType
    {
        Unknown  = 0,
        IT8297   = 1,
        IT5702   = 2,
        IT5711   = 3,
    }

    enum SEL_DSTRIP
    {
        S1 = 0x01,
        S2 = 0x02,
        S3 = 0x04,
        S4 = 0x08,
        S5 = 0x10,
        /// <summary>
        /// 0x1F is S1 through S5 combined: 1 + 2 + 4 + 8 + 16.
        /// </summary>
        ALL = 0x1F
    }
}
