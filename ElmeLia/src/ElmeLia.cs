/*
 * Shared types for the update tool: enums for firmware kinds and result codes, contracts for
 * firmware records and version-reporting services, and Fw_Info as the concrete record those
 * services fill and read.
 */
using System;
using System.Collections.Generic;

namespace ElmeLia
{
    public enum Firmware_Index
    {
        UNKNOWN_Index = -1,
        ITE_LED_FW = 0,
        ITE_MCU_FW = 1,
        /// <summary>
        /// Takes the value 2 implicitly, following ITE_MCU_FW.
        /// </summary>
        MB_BIOS_FW,
    }

    public enum Upd_Result
    {
        Success = 0,
        Device_Not_Found,
        Read_Fail,
        Exception,
    }
    public interface IGBT_Fw_Info_Interface
    {
        bool bIsExist { get; set; }
        string szVersion { get; set; }
        string szdwUrlPath { get; set; }
    }

    public interface IGBT_Update_Comm_Interface
    {
        void Get_Fw_Version(out int fwIndex, out Dictionary<string, string> Ext_DespInfo);

    }

    public class Fw_Info : IGBT_Fw_Info_Interface
    {
        public bool bIsExist { get; set; }
        public string szVersion { get; set; } = string.Empty;
        public string szdwUrlPath { get; set; } = string.Empty;


        public override string ToString()
        {
            // Reports existence and version only; the URL path is left out.
            return string.Format("Exist={0}, Ver={1}", bIsExist, szVersion);
        }
    }
}
