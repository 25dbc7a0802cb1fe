/*
 * Gives each peripheral model a numeric id: graphics entries start at 0x1000, keyboards at 0x2000
 * and mice at 0x3000, while 0x4000 mixes boxes, cases, headsets, a cooler and a mouse pad.
 */
namespace Norrano.ULightingEffects.Devices.Norrano
{
    
    public enum IxtelioPeripheralDeviceIds{
        /// <summary>
        /// None is zero, so a default-initialized field of this type reads as no device.
        /// </summary>
        None=0,
        VGA = 0x1001,
        XK700_Keyboard = 0x2001,
        SELTEVIA_K7_Keyboard = 0x2002,
        SELTEVIA_K9_Keyboard = 0x2003,

        XM300_Mouse = 0x3001,
        SELTEVIA_M3_Mouse = 0x3002,

        Gaming_VGA_Box_1070IXEB = 0x4001,
        Gaming_VGA_Box_1080IXEB = 0x4002,

        XTC700_Case = 0x4003,
        XC300W_Case = 0x4004,
        XC700W_Case = 0x4005,

        XH300_Earphone = 0x4006,
        SELTEVIA_H5_Earphone = 0x4007,

        AC300W_Case = 0x4008,
        ATC700_CPU_Cooler = 0x4009,

        SELTEVIA_P7_Mouse_pad = 0x400A
    }
}
