/*
 * Carries a BIOS part number, BIOS version, project ID and model name: as managed strings in the
 * class and as unconverted pointers in the struct.
 */
using System;
using RgbCommon;

namespace MB_Update_Lib
{
    public class MB_BDR_Info_Class
    {
        public String BiosPartNumber;
        public String BiosVersion;
        public String ProjectID;
        public String ModelName;
    }


    public struct BDRStruct
    {
        public IntPtr BiosPartNumber;
        public IntPtr BiosVersion;
        public IntPtr ProjectID;
        public IntPtr ModelName;
    }
}
