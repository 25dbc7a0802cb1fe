/*
 * Holds fifteen process-wide strings, all empty until assigned elsewhere: info and setting strings
 * for headers 0 to 4, and a separate set of header info strings.
 */
namespace RgbMotherboard
{
    static class jsFiles
    {
        /// <summary>
        /// The digit in each name is the header number, 0 to 4.
        /// </summary>
        public static string ArgbG2Header0Info = "";
        public static string ArgbG2Header1Info = "";
        public static string ArgbG2Header2Info = "";
        public static string ArgbG2Header3Info = "";
        public static string ArgbG2Header4Info = "";
        public static string ArgbG2Header0Setting = "";
        public static string ArgbG2Header1Setting = "";
        public static string ArgbG2Header2Setting = "";
        public static string ArgbG2Header3Setting = "";
        public static string ArgbG2Header4Setting = "";
        public static string header0_info = "";
        public static string header1_info = "";
        public static string header2_info = "";
        public static string header3_info = "";
        public static string header4_info = "";
    }
}
