/*
 * Declares two stdcall imports from gcapi_dll.dll, which is loaded on the first call, together
 * with two constants for callers.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace MB_Update_Lib
{
    [SuppressUnmanagedCodeSecurity]
    public static class GoogleNativeMethods
    {
        [NonSerialized]
        public const string GoogleModuleName = "gcapi_dll.dll";
        public const int GCAPI_INVOKED_STANDARD_SHELL = 1;
        public const int GCAPI_INVOKED_UAC_ELEVATION = 2;

        /// <summary>
        /// The return values and param1 marshal by default as 4-byte Win32 BOOLs, and ExactSpelling
        /// stops the runtime from trying A or W name variants.
        /// </summary>
        [DllImport(GoogleModuleName, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool GoogleChromeCompatibilityCheck(bool param1, int param2, IntPtr param3);

        [DllImport(GoogleModuleName, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool LaunchGoogleChrome();
    }
}
