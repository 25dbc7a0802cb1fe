/*
 * Holds download base addresses, Win32 INI-file read and write imports, and a formatter that
 * renders a byte count as a whole number of MB, KB or bytes.
 */
using GCC_Main_COMM_Fun;
using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.AccessControl;
using RgbCommon;
using static MB_Update_Lib.Driver_Lib;

namespace MB_Update_Lib
{
    public class Tool_Fun
    {
        /// <summary>
        /// These are public static and not readonly, so any caller can change the addresses for the
        /// whole process.
        /// </summary>
        public static String Web_Addr_BIOS = "https://downloads.example/FileList/BIOS/";
        public static String Web_Addr_SW = "https://downloads.example/FileList/Swhttp/DriverUpd/";
        public static String Web_Addr_BIOS_TEST = "https://downloads.example/FileList/Swhttp/DriverUpd_Backup/BIOS/";


        /// <summary>
        /// retVal must be created with a capacity of at least size; the return value is the number
        /// of characters copied, excluding the terminating null.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileString(string section, string key,
           string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileInt(string section, string key,
           int def, string filePath);


        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool WritePrivateProfileString(string section, string key,
          string val, string filePath);

        /// <summary>
        /// Thresholds are strict and division truncates: 1024 gives "1024Byte", 1048576 gives
        /// "1024KB", and 1500000 gives "1MB". A negative count falls through to the byte branch.
        /// </summary>
        public static string Get_Size_Str(int Size_Byte)
        {
            String Size_Str = "";
            if (Size_Byte > 1048576 ) // 1024 * 1024
            {
                Size_Str = (Size_Byte / 1048576).ToString() + "MB";
            }
            else if (Size_Byte > 1024)
            {
                Size_Str = (Size_Byte / 1024).ToString() + "KB";
            }
            else
            {
                Size_Str = Size_Byte.ToString() + "Byte";
            }

            return Size_Str;

        }
    }
}
