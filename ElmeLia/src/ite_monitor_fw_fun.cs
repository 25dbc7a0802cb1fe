/*
 * Reports the monitor firmware's version details through one lazily created shared instance.
 * Get_Fw_Version takes a lock and delegates to ReadInfo, which builds an Fw_Info, checks that it
 * exists and has a version, then copies its three fields into a string dictionary. A non-success
 * result or an exception becomes UNKNOWN_Index with an emptied dictionary.
 */
using System;
using System.Collections.Generic;

namespace ElmeLia
{
    public sealed class Ite_Monitor_Fw_Fun : IGBT_Update_Comm_Interface
    {
        // --- Thread-safe Singleton Implementation ---
        // Lazy<T> guarantees initialization is thread-safe and occurs only on first access.
        private static readonly Lazy<Ite_Monitor_Fw_Fun> m_lazyInstance =
            new Lazy<Ite_Monitor_Fw_Fun>(() => new Ite_Monitor_Fw_Fun());

        // Public property to access the single instance
        public static Ite_Monitor_Fw_Fun Instance
        {
            get
            {
                return m_lazyInstance.Value;
            }
        }

        // Lock object for thread-safe method access
        private readonly object m_lock = new object();

        private Ite_Monitor_Fw_Fun()
        {
        }

        public void Get_Fw_Version(out int fwIndex, out Dictionary<string, string> Ext_DespInfo)
        {
            // Assigned up front so the catch block has a non-null dictionary to clear even if
            // ReadInfo throws before assigning its outputs.
            fwIndex = (int)Firmware_Index.ITE_LED_FW;
            Ext_DespInfo = new Dictionary<string, string>();

            lock (m_lock)
            {
                try
                {
                    // ReadInfo writes straight into these out variables, so on failure the
                    // dictionary cleared here is the one it handed back.
                    if (ReadInfo(out fwIndex, out Ext_DespInfo) != Upd_Result.Success)
                    {
                        fwIndex = (int)Firmware_Index.UNKNOWN_Index;
                        Ext_DespInfo.Clear();
                    }
                }
                catch (Exception)
                {
                    fwIndex = (int)Firmware_Index.UNKNOWN_Index;
                    Ext_DespInfo.Clear();
                }
            }
        }


        private Upd_Result ReadInfo(out int fwIndex, out Dictionary<string, string> Ext_DespInfo)
        {
            Dictionary<string, string> ret_data = new Dictionary<string, string>();
            fwIndex = (int)Firmware_Index.ITE_LED_FW;
            // Aliases the caller's dictionary, so entries added below appear in it, and the early
            // returns leave it empty.
            Ext_DespInfo = ret_data;
            Fw_Info fw_Info = new Fw_Info
            {
                bIsExist = true,
                szVersion = "1.1.0",
                szdwUrlPath = "http://example.com/fw"
            };

            if (fw_Info.bIsExist == false)
                return Upd_Result.Device_Not_Found;

            if (string.IsNullOrWhiteSpace(fw_Info.szVersion))
                return Upd_Result.Read_Fail;

            // Stored with bool.ToString, so the value reads "True".
            ret_data["bIsExist"] = fw_Info.bIsExist.ToString();
            ret_data["szVersion"] = fw_Info.szVersion;
            ret_data["szdwUrlPath"] = fw_Info.szdwUrlPath;

            return Upd_Result.Success;

        }



    }
}
