/*
 * Converts a native PCI device record, whose strings are ANSI pointers and which carries Next and
 * Perv links, into a managed copy of its IDs and strings. Only the one record is read, and the
 * links are not followed.
 */
using System;
using System.Runtime.InteropServices;

namespace MB_Update_Lib
{
    public struct PCI_Device
    {
        public int DevID;
        public int SubID;
        public int RevID;
        public IntPtr Source_ID;
        public IntPtr PCI_ver;
        public IntPtr Next;
        public IntPtr Perv;
    }

    public class PCI_Device_Info
    {
        public int DevID;
        public int SubID;
        public int RevID;
        public String Source_ID;
        public String PCI_ver;

        /// <summary>
        /// A zero string pointer becomes null here, not the empty string that the parameterless
        /// constructor uses.
        /// </summary>
        public PCI_Device_Info(PCI_Device Temp_info)
        {
            this.DevID = Temp_info.DevID;
            this.SubID = Temp_info.SubID;
            this.RevID = Temp_info.RevID;
            this.Source_ID = Marshal.PtrToStringAnsi(Temp_info.Source_ID);
            this.PCI_ver = Marshal.PtrToStringAnsi(Temp_info.PCI_ver);
        }
        public PCI_Device_Info()
        {
            this.DevID = 0;
            this.SubID = 0;
            this.RevID = 0;
            this.Source_ID = string.Empty;
            this.PCI_ver = string.Empty;
        }
    }
}
