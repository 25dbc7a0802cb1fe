using System.Runtime.InteropServices;

namespace RgbMotherboard.IT8297_5702
{
    /// <summary>
    /// Sequential layout keeps field order as written: 2 header bytes plus 15 ushort counts, 32
    /// bytes before any padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct gen2_strip_info
    {
        //  report ID
        public byte ReportId;

        //  strip number
        public byte numStrip;

        //  PCS LED count of strip0
        public ushort LedCountOfStrip0;

        //  PCS LED count of strip1
        public ushort LedCountOfStrip1;

        //  PCS LED count of strip2
        public ushort LedCountOfStrip2;

        //  PCS LED count of strip3
        public ushort LedCountOfStrip3;

        //  PCS LED count of strip4
        public ushort LedCountOfStrip4;

        //  PCS LED count of strip5
        public ushort LedCountOfStrip5;

        //  PCS LED count of strip6
        public ushort LedCountOfStrip6;

        //  PCS LED count of strip7
        public ushort LedCountOfStrip7;

        //  PCS LED count of strip8
        public ushort LedCountOfStrip8;

        //  PCS LED count of strip9
        public ushort LedCountOfStrip9;

        //  PCS LED count of strip10
        public ushort LedCountOfStrip10;

        //  PCS LED count of strip11
        public ushort LedCountOfStrip11;

        //  PCS LED count of strip12
        public ushort LedCountOfStrip12;

        //  PCS LED count of strip13
        public ushort LedCountOfStrip13;

        //  PCS LED count of strip14
        public ushort LedCountOfStrip14;
    }


    /// <summary>
    /// Field order must match the device's info reply, since this struct is read back from the
    /// controller.
    /// </summary>
    struct IT8297_Info
    {
        public byte ReportId;
        public byte Product;
        public byte DeviceNum;
        public byte StripDetect;

        public uint FW_Ver;

        public ushort Strip_Ctrl_Length0;
        public byte Strip_Ctrl_Length1;

        public byte SuppCmdFlag;


        /// <summary>
        /// Fixed 28-byte array; with ByValArray marshalling it must hold exactly 28 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public byte[] ProductString;

        /// <summary>
        /// CalStrip3 comes before CalStrip0 to match the device's address order, which is not
        /// numeric.
        /// </summary>
        public uint CalStrip3;    //; 4 Byte    Address = 41    "Calibrate factor for segment F"

        public uint CalStrip0;    //; 4 Byte    Address = 45    "Calibrate factor for segment A *******"

        public uint CalStrip1;    //; 4 Byte    Address = 49    "Calibrate factor for segment B"

        public uint CalStrip2;    //; 4 Byte    Address = 53    "Calibrate factor for segment C"

        public uint ChipId;       //; 4 Byte    Address = 57

        public uint CalStrip4;    //; 4 Byte    Address = 61    "Calibrate factor for segment E"
    }

    //---------------------
//;
//; Read (Return value from device)    Cmd = 0x61
//;
//; OutputReport    InputReport
//; Description            Size    Value        Size    Value    * if error, return '0'.
//;    ReportID        1    0x61        1    0x61
//;    76    "Cal_strip_5                           cal_adj[5]       ;  4 Byte    Address = 64    "Calibrate factor for strip 5"
//;    77    "Cal_strip_6                           cal_adj[6]       ;  4 Byte    Address = 68    "Calibrate factor for strip 6"
//;    78    "Cal_strip_7                           cal_adj[7]       ;  4 Byte    Address = 72    "Calibrate factor for strip 7"
//;    79    "Cal_strip_8                           cal_adj[8]       ;  4 Byte    Address = 76    "Calibrate factor for strip 8"
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct CMD0x61_TABLE
    {
        /// <summary>
        /// Reply to command 0x61; holds calibration factors for strips 5 to 8 after the report ID.
        /// </summary>
        public byte ReportId;

        public uint CalStrip5;
        public uint CalStrip6;
        public uint CalStrip7;
        public uint CalStrip8;

        /// <summary>
        /// 47 reserved bytes pad the reply out to its full report size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 47)]
        public byte[] Reserved2;
    }
}
