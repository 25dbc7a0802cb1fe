/*
 * Builds the motherboard driver and software update list and publishes it through UI_Event as one
 * Device_Capability_Desp whose Ext_Desp holds JSON lists of pending and up-to-date items. SyncUI,
 * SyncWebUI and Button_Click start a background thread that runs gettingAllUpdatesList (online,
 * disty or non-disty) or gettingAllUpdatesList4Local (DriverInstall folder). Each flow reads BIOS
 * strings over WMI, derives a platform ID and CPU vendor, loads package CSVs and driver tables
 * into RAW_Table_Info, scans devices, matches them, then adds exception items and reorders the
 * lists. Platform, vendor, registry path and flags are static and shared by all instances, and
 * failures caught inside a flow publish GetFakeDevInfo's empty lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Timers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using LorroRen;
using GCC_Main_COMM_Fun;
using System.Security.Cryptography;

namespace LanriNor
{
    public partial class LanriNorControl : UserControl, IGBT_Usercontrol_Interface
    {
        /// <summary>
        /// Device list from the PCI scan. Get_Device_List fills it once and later queries on this
        /// instance reuse it. A scan that throws sets it to null, and the flows treat null as a
        /// reason to publish the empty result.
        /// </summary>
        List<MB_Update_Lib.PCI_Device_Info> Pci_Info_Object;
        /// <summary>
        /// Driver table object that holds the downloaded or local CSV tables and does the matching.
        /// Whichever step first needs it creates it, and it is reset to null when loading fails, so
        /// a later step recreates it.
        /// </summary>
        MB_Update_Lib.Driver_RAW_Table_Class RAW_Table_Info;
        /// <summary>
        /// BIOS update helper; only the disty flow uses it, creating it on first use and keeping it
        /// for later queries.
        /// </summary>
        MB_Update_Lib.Bios_Lib Bios_Update_Info;
        /// <summary>
        /// Holds the BIOS part number, version and model name read over WMI. It is replaced on
        /// every query and is null when the WMI calls fail.
        /// </summary>
        MB_Update_Lib.MB_BDR_Info_Class BDR_INFO_Obj;
        MB_Update_Lib.SystemFwTable_Lib System_Fw_Obj;
        /// <summary>
        /// Capability list advertising a single MB entry with the Cap_Update flag; the constructor
        /// builds it through Ini_MB_Update.
        /// </summary>
        public List<Device_Capability_Desp> lstEventArgs { get; set; }
        /// <summary>
        /// Static, so every instance shares it. The constructor resets it and each query overwrites
        /// it from the platform ID.
        /// </summary>
        private static RgbCommon.PLATFORM m_CpuVendor;
        /// <summary>
        /// Static platform ID. The constructor resets it to INTEL_UNKNOWN and it is overwritten
        /// only when BDR info was read, so a query with no BDR info keeps the previous value.
        /// </summary>
        private static RgbCommon.MBIdentify m_MbPlatformID;
        /// <summary>
        /// Set per online query from the BIOS part number. When true, the pending list is cleared
        /// and refilled only by the system-project exception switch and, in the disty flow, by the
        /// BIOS step.
        /// </summary>
        private static bool m_bIsSystemProjectID = false;
        public event IXTELIO_Capability_Event_delegate device_Plug_Event;
        /// <summary>
        /// Raised from the worker thread that ran the query, not from the WPF dispatcher thread, so
        /// handlers that touch UI elements must marshal to the dispatcher themselves.
        /// </summary>
        public event IXTELIO_Capability_Event_delegate UI_Event;
        //For GiMATE registry path
        private const string REG_GCC_PATH = @"SOFTWARE\Norrano\Control Center";
        private const string REG_PCWARE_PATH = @"SOFTWARE\PCWare";
        private const string REG_GIMATE_PATH = @"SOFTWARE\NORRANO\GiMATE";
        /// <summary>
        /// Registry value holding the driver-data version. Check_DrvData_From_Http sends it to the
        /// download step and overwrites it after a successful download.
        /// </summary>
        private const string REG_KEY_DRVDATAVER = "DrvDataVer";
        /// <summary>
        /// Registry value that CheckRegInternalServer compares, and whose result is handed to the
        /// BIOS update lookup.
        /// </summary>
        private const string REG_KEY_THTTP = "tHttp";
        /// <summary>
        /// Item names that SortListByNetworkDriver moves to the end of both lists, processed in
        /// this order. Matching ignores case but needs the whole name.
        /// </summary>
        private List<string> LAN_Special = new List<string>() { "Intel i225 & i226 Network DCH Driver", "Intel i225 & i226 DCH Driver", "Aquantia LAN driver for Win11 64bit", "Aquantia LAN driver for Win10 64bit" };
        /// <summary>
        /// Item names that SortListBySpecialCase moves to the end. Only the first name that matches
        /// in both lists is handled.
        /// </summary>
        private List<string> SortbySpecial = new List<string>() { "Intel(R) Dynamic Tuning Technology" };
        /// <summary>
        /// BIOS part numbers that CheckSystemProjectIdSupport treats as system project IDs,
        /// compared without regard to case.
        /// </summary>
        private List<string> SystemProjectId = new List<string>() { "8ARPL999", "8ARPL998", "8ARPL997", "8ARPL996", "8ARPL995", "8AARL999", "8AARL998", "8AARL997", "8AARL996", "8AARL995", "8ASTP999", "8ASTP998", "8ASTP997" };
        /// <summary>
        /// Registry subkey under HKLM, chosen at the start of each online query. The registry
        /// helpers read it, so they depend on gettingAllUpdatesList having set it first.
        /// </summary>
        private static string m_szRegeditPath { get; set; }
        //Specify this object is use Normal Version or WebUI
        private static bool m_bIsGiMateFlag { get; set; }
        /// <summary>
        /// Get_PackageInfo clears this for some platforms and only the constructor sets it back to
        /// true. Once cleared, it stays cleared for later queries until another instance is
        /// constructed.
        /// </summary>
        private static bool m_bIsShowDragonFlag { get; set; }
        /// <summary>
        /// Set when the local flow passes its DriverInstall folder check; the constructor resets
        /// it.
        /// </summary>
        private static bool m_bLocalInstallFlag { get; set; }
        /// <summary>
        /// Resets the shared static state, so constructing a second instance also resets it for any
        /// first instance still in use. m_bIsGiMateFlag is not reset here; SyncUI and SyncWebUI set
        /// it per request.
        /// </summary>
        public LanriNorControl()
        {
            MB_Update_Lib.DriverUpdateFileLogger.Write("LanriNorControl init starting.");
            InitializeComponent();
            MB_Update_Lib.DriverUpdateFileLogger.Write("LanriNorControl -Ini_MB_Update before.");
            // Runs before the statics are reset, which is harmless because it only builds
            // lstEventArgs and reads none of them.
            Ini_MB_Update();
            m_CpuVendor = default(RgbCommon.PLATFORM);
            m_MbPlatformID = RgbCommon.MBIdentify.INTEL_UNKNOWN;
            m_bIsShowDragonFlag = true;
            m_bLocalInstallFlag = false;
            MB_Update_Lib.DriverUpdateFileLogger.Write("LanriNorControl init end.");
        }

        /// <summary>
        /// Any exception is only logged, which can leave lstEventArgs empty because the list is
        /// created before the entry is added.
        /// </summary>
        private void Ini_MB_Update()
        {
            Device_Capability_Desp tempDevice;
            try
            {
                lstEventArgs = new List<Device_Capability_Desp>();
                tempDevice = new Device_Capability_Desp();
                tempDevice.Device_Category_ID = (int)Category_ID_Enum.MB;
                tempDevice.Device_ID = 0;
                tempDevice.Ext_Desp = new Dictionary<string, string>();
                tempDevice.Support_Flag = (int)Capability_Keys.Cap_Update;
                lstEventArgs.Add(tempDevice);
            }
            catch (Exception er)
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Ini_MB_Update", er.Message);
            }
        }


        /// <summary>
        /// Never claims a USB device: it returns false with an empty descriptor.
        /// </summary>
        public bool CheckUSBDeviceOwner(out Device_Capability_Desp devInfo, string devpath)
        {
            devInfo = new Device_Capability_Desp();
            return false;
        }
        
        /// <summary>
        /// Empty: device sync requests are ignored.
        /// </summary>
        public void SyncDevice(List<Device_Sync_Info> lsDevInfo)
        {
        }
         
        /// <summary>
        /// Empty: colour sync requests are ignored.
        /// </summary>
        public void SyncRGB(uint uiColor)
        {
        }

        /// <summary>
        /// Handles only Cap_Update requests. Each query mode starts its own background thread, so
        /// the call returns at once and results arrive later through UI_Event. The Ext_Desp indexer
        /// throws KeyNotFoundException when the Cap_Update key is missing.
        /// </summary>
        public void SyncUI(UI_Ini_Device_Args_Class DevInfo)
        {
            if (DevInfo.FunctionPage == Capability_Keys.Cap_Update)
            {
                // Clearing the WebUI flag makes gettingAllUpdatesList pick REG_GCC_PATH for Query
                // and REG_PCWARE_PATH for QueryCKD.
                m_bIsGiMateFlag = false;
                // The mode string must match exactly, case included. Query runs the disty online
                // flow, QueryCKD the non-disty one and QueryLocal the local flow; other values
                // start no query.
                if (DevInfo.Ext_Desp["Cap_Update"] == "Query")
                {
                    // IsBackground lets the process exit without waiting for a query that is still
                    // running.
                    new System.Threading.Thread((o) =>
                    {
                       gettingAllUpdatesList();
                    })
                    { IsBackground = true }.Start();
                }
                else if(DevInfo.Ext_Desp["Cap_Update"] == "QueryCKD")
                {
                    new System.Threading.Thread((o) =>
                    {
                        // Passing false selects the non-disty path: no BIOS items, Device_ID 0 and
                        // the non-disty exception rules.
                        gettingAllUpdatesList(false);
                    })
                    { IsBackground = true }.Start();

                }
                else if (DevInfo.Ext_Desp["Cap_Update"] == "QueryLocal")
                {
                    new System.Threading.Thread((o) =>
                    {
                        // Runs the local flow, which reads its tables from disk and makes no
                        // download call.
                        gettingAllUpdatesList4Local();
                    })
                    { IsBackground = true }.Start();
                }
                else if (DevInfo.Ext_Desp["Cap_Update"] == "Ext")
                {
                    string updateList = DevInfo.Ext_Desp["Update_List"];
                    List<UpdateItemInfo> lstItems = (List<UpdateItemInfo>)Json_Fun.From_Json_String(updateList, typeof(List<UpdateItemInfo>));
                }
            }
        }

        /// <summary>
        /// Only the exact string QueryWebUI starts a query; any other input is just logged.
        /// </summary>
        public void SyncWebUI(string szInputFormat)
        {
            MB_Update_Lib.DriverUpdateFileLogger.Write("gettingAllUpdatesList SyncWebUI :" + szInputFormat);
            if (szInputFormat == "QueryWebUI")
            {
                // Set before the thread starts so the query sees it. Together with isDistyVersion
                // false, it selects REG_GIMATE_PATH.
                m_bIsGiMateFlag = true;
                new System.Threading.Thread((o) =>
                {
                    gettingAllUpdatesList(false);
                })
                { IsBackground = true }.Start();
            }
        }
        
        /// <summary>
        /// Returns null, so no settings page is supplied; the Page built first is never handed out.
        /// </summary>
        public Page Get_Setting_Page()
        {
            Page tmp = new Page();
            return null;
        }

        //Response All Mothoords
        protected void OnUIEvent(List<Device_Capability_Desp> newDeviceCapabilityDescriptions)
        {
            // The null-conditional invoke does nothing when no handler is attached.
            UI_Event?.Invoke(newDeviceCapabilityDescriptions);
        }

        /// <summary>
        /// Runs the online query end to end and publishes one descriptor through UI_Event. On
        /// success it holds the real lists; on an early exit or caught exception it holds
        /// GetFakeDevInfo's empty lists. The returned string is always driverlist and carries no
        /// status. With isDistyVersion true the result also gets BIOS items and Device_ID 1; with
        /// false, Device_ID 0.
        /// </summary>
        private string gettingAllUpdatesList(bool isDistyVersion = true)
        {
            MB_Update_Lib.DriverUpdateFileLogger.Write("gettingAllUpdatesList isDistyVersion:" + isDistyVersion.ToString());
            string rtString = string.Empty;
            List<Device_Capability_Desp> lstUIs = null;
            Device_Capability_Desp uiDesp = null;
            List<UpdateItemInfo> lstUpdateItems = null;
            List<UpdateItemInfo> noUpdateItems = null;
            rtString = "driverlist";
            lstUIs = new List<Device_Capability_Desp>();
            uiDesp = new Device_Capability_Desp();
            lstUpdateItems = new List<UpdateItemInfo>();
            noUpdateItems = new List<UpdateItemInfo>();

            List<Norrano.DeviceDriver.PackageInfo> packageInfos = new List<Norrano.DeviceDriver.PackageInfo>();
            // Cleared per query so an earlier board's result does not carry over when BDR info
            // cannot be read.
            m_bIsSystemProjectID = false;
            //Ini Reg path
            if (isDistyVersion && !m_bIsGiMateFlag)
            {
                // Path choice by mode: disty without WebUI uses REG_GCC_PATH, non-disty with WebUI
                // uses REG_GIMATE_PATH and non-disty without WebUI uses REG_PCWARE_PATH; the
                // remaining case, disty with WebUI, also uses REG_GIMATE_PATH. It must be set
                // before Check_DrvData_From_Http, which reads and writes the version under this
                // path.
                m_szRegeditPath = REG_GCC_PATH;
            }
            else if (!isDistyVersion && m_bIsGiMateFlag)
            {
                m_szRegeditPath = REG_GIMATE_PATH;
            }
            else if (!isDistyVersion && !m_bIsGiMateFlag)
            {
                m_szRegeditPath = REG_PCWARE_PATH;
            }
            else
            {
                m_szRegeditPath = REG_GIMATE_PATH;
            }
            MB_Update_Lib.DriverUpdateFileLogger.Write("Reg path:" + m_szRegeditPath);

            try
            {
                ///////////////////////////////////////////////////////////////////////////////////////////
                //0. Http connect
                Check_DrvData_From_Http(isDistyVersion);
                //1. Get BDR info from WMI, ModelName -> Motherboard Platform ID
                Get_Bdr_Info_fromWMI();
                // Check_DrvData_From_Http runs earlier partly because it creates RAW_Table_Info,
                // which GetMbPlatformId needs for its model-name fallback. GetMbPlatformId throws
                // NotSupportedException for an unrecognised model; that lands in the catch below
                // and yields the empty result.
                if (BDR_INFO_Obj != null)
                {
                    m_MbPlatformID = GetMbPlatformId(BDR_INFO_Obj.ModelName);
                    GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingAllUpdatesList Motherboard PlatformID is ", m_MbPlatformID.ToString());
                    MB_Update_Lib.DriverUpdateFileLogger.Write("gettingAllUpdatesList Motherboard PlatformID is " + m_MbPlatformID.ToString());
                }

                //Check Model Name is sysprojectId or not
                if (BDR_INFO_Obj != null)
                {
                    // The part number decides system-project mode, and this flag is what lets an
                    // unknown platform pass the next check.
                    m_bIsSystemProjectID = CheckSystemProjectIdSupport(BDR_INFO_Obj.BiosPartNumber);
                }
                // GetMbPlatformId never returns INTEL_UNKNOWN. This branch is therefore reached
                // only when BDR info could not be read and the static still holds its constructor
                // value; in that case the system-project flag is also false.
                if (m_MbPlatformID == RgbCommon.MBIdentify.INTEL_UNKNOWN && !m_bIsSystemProjectID)
                {
                    GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingALLUpdatesList", "Motherboard PlatformID is Unknown.");
                    GetFakeDevInfo();
                    return rtString;
                }

                // Relies on the enum's numeric order: values from AMD_X370 up to but not including
                // INTEL_Z990 count as AMD, except INTEL_Z10KN. Everything else counts as INTEL.
                if (m_MbPlatformID >= RgbCommon.MBIdentify.AMD_X370 && m_MbPlatformID != RgbCommon.MBIdentify.INTEL_Z10KN && m_MbPlatformID < RgbCommon.MBIdentify.INTEL_Z990)
                {
                    m_CpuVendor = RgbCommon.PLATFORM.AMD;
                }
                else
                {
                    m_CpuVendor = RgbCommon.PLATFORM.INTEL;
                }
                // RAW_Table_Info is non-null here only if Check_DrvData_From_Http did not reset
                // it. If it did, this call throws into the catch and the empty result is
                // published.
                RAW_Table_Info.SetCpuVender(m_CpuVendor);
                RAW_Table_Info.SetMbPlatformID(m_MbPlatformID);
                
                //2. Get Package Info
                Get_PackageInfo(m_CpuVendor, m_MbPlatformID,ref packageInfos);
                //3. Call WMI to get HW device list
                Get_Device_List(isDistyVersion);
                //4. Get DriverData from local
                Get_Driver_Data(isDistyVersion);

                // Runs after Get_Driver_Data because it rewrites rows of the freshly loaded
                // DriverTable_RAW in place. The platform-dependent table adjustments must also
                // finish before Get_Update_ListS compares versions.
                SetAmdRaidDriverVerByPlatform(RAW_Table_Info.DriverTable_RAW);
                RAW_Table_Info.ApplyExtendedTableVerByPlatform();
                /////////////////////////////////////////////////////////////////////////////////////////////
                if (!isDistyVersion)//CKD
                {
                    // The non-disty branch requires only the device list. The disty branch below
                    // also needs BDR info, because its AIBOOST check and BIOS step read it.
                    if (Pci_Info_Object == null)
                    {
                        GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingALLUpdatesList", "Pci_Info_Object or BDR_INFO_Obj is EMPTY.");
                        GetFakeDevInfo();
                        return rtString;
                    }

                    // Get_PackageInfo leaves the list empty when Package.csv is missing and sets
                    // it to null when reading throws; either way the query ends here.
                    if (packageInfos == null || packageInfos.Count == 0)//packageInfo
                    {
                        GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingALLUpdatesList", "packageInfo is EMPTY.");
                        GetFakeDevInfo();
                        return rtString;
                    }
                }
                else
                {
                    if (Pci_Info_Object == null || BDR_INFO_Obj == null)
                    {
                        GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingALLUpdatesList", "Pci_Info_Object or BDR_INFO_Obj is EMPTY.");
                        GetFakeDevInfo();
                        return rtString;
                    }

                    // Same empty-or-null package rule as in the non-disty branch.
                    if (packageInfos == null || packageInfos.Count == 0)//packageInfo
                    {
                        GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingALLUpdatesList", "packageInfo is EMPTY.");
                        GetFakeDevInfo();
                        return rtString;
                    }
                }
                /////////////////////////////////////////////////////////////////////////////////////////////
                if (!RAW_Table_Info.Get_Update_ListS(Pci_Info_Object, packageInfos, ref lstUpdateItems, ref noUpdateItems))
                {
                    // Get_Update_ListS fills both lists by reference. A false result publishes the
                    // empty lists, not whatever partial content it left behind.
                    GetFakeDevInfo();
                    return rtString;
                }
                //delete update list for Dynammic OC
                if (m_bIsSystemProjectID)
                {
                    GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingALLUpdatesList", "m_bIsSystemProjectID is TRUE.");
                    // Only the pending list is cleared; up-to-date items stay. GetExcptionAppInfo
                    // and the BIOS step can still add pending items afterwards.
                    if (lstUpdateItems.Count > 0)
                    {
                        lstUpdateItems.Clear();
                    }
                }

                /////////////////////////////////////////////////////////////////////////////////////////////
                //5. Get Exception List info if any
                SortListBySpecialCase(ref lstUpdateItems, ref noUpdateItems);
                // Order matters. SortbySpecial items are moved to the end first, exception items
                // are then inserted at the front or appended, and LAN_Special items are moved
                // last. As a result, network drivers finish behind the appended exception items
                // before the BIOS step runs.
                GetExcptionAppInfo(packageInfos, Pci_Info_Object, ref lstUpdateItems, ref noUpdateItems, isDistyVersion);
                SortListByNetworkDriver(ref lstUpdateItems, ref noUpdateItems);
                /////////////////////////////////////////////////////////////////////////////////////////////
                //6. Get Bios update info if any
                if ((BDR_INFO_Obj != null) & isDistyVersion)
                {
                    // Only the disty flow with BDR info adds BIOS items. Bios_Lib is created once
                    // and kept for later queries on this instance.
                    if (Bios_Update_Info == null)
                    {
                        Bios_Update_Info = new MB_Update_Lib.Bios_Lib();
                    }
                    // Reads the tHttp value under the current registry path; the result becomes
                    // the last argument of the BIOS lookup.
                    bool isRegInternalServer = CheckRegInternalServer();
                    // Model name, part number and current BIOS version go to the BIOS helper,
                    // which adds its items to the same two lists by reference.
                    Bios_Update_Info.Get_Bois_Update_ItemS_NewRule(BDR_INFO_Obj.ModelName, BDR_INFO_Obj.BiosPartNumber, BDR_INFO_Obj.BiosVersion, ref lstUpdateItems, ref noUpdateItems, isRegInternalServer);
                }
                /////////////////////////////////////////////////////////////////////////////////////////////
            }
            catch (Exception er)
            {
                // Any exception from the steps above publishes the empty result. That includes
                // NotSupportedException from GetMbPlatformId and a null RAW_Table_Info after a
                // failed load.
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("MBUpdate gettingALLUpdatesList exception", er.Message);
                GetFakeDevInfo();
                return rtString;
            }

            //log progress in Log file only
            foreach (var item in lstUpdateItems)
            {
                // Logging runs only on the success path and writes each pending item to both logs.
                string itemInfo = $"Name: {item.Name}, OldVersion: {item.Version}, NewVersion: {item.NewVersion}";
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("MBUpdate ", itemInfo);
                MB_Update_Lib.DriverUpdateFileLogger.Write("MBUpdate " + itemInfo);
            }

            // Create UI List
            uiDesp.Support_Flag = (int)Capability_Keys.Cap_Update;
            uiDesp.Device_Category_ID = (int)Category_ID_Enum.MB;
            // Device_ID tells the receiver which mode produced the list: 1 for disty, and 0 for
            // non-disty, the local flow and the empty result.
            if (!isDistyVersion)
            {
                uiDesp.Device_ID = 0;
            }
            else
            {
                uiDesp.Device_ID = 1;
            }
           
            // In the disty flow BDR_INFO_Obj is non-null by now. The non-disty flow does not check
            // it, so an empty name is sent in that case.
            if (BDR_INFO_Obj == null)
            {
                uiDesp.Device_Desp_Name = "";
            }
            else
            {
                uiDesp.Device_Desp_Name = BDR_INFO_Obj.ModelName;
            }

            // Receiver contract: Cap_Update holds the marker Update_List, Update_List holds the
            // pending items as JSON, and Update_List_UpToDate holds the current ones.
            // GetFakeDevInfo sends the same keys with empty strings rather than empty JSON arrays.
            uiDesp.Ext_Desp = new Dictionary<string, string>();
            uiDesp.Ext_Desp.Add("Cap_Update", "Update_List");
            string updateItems = Json_Fun.Get_Json_String(lstUpdateItems, typeof(List<UpdateItemInfo>));
            uiDesp.Ext_Desp.Add("Update_List", updateItems);
            updateItems = string.Empty;
            updateItems = Json_Fun.Get_Json_String(noUpdateItems, typeof(List<UpdateItemInfo>));
            uiDesp.Ext_Desp.Add("Update_List_UpToDate", updateItems);

            string logUI = JsonConvert.SerializeObject(uiDesp);
            lstUIs.Add(uiDesp);
            OnUIEvent(lstUIs);

            return rtString;
        }

        /// <summary>
        /// Local variant of the query. It requires a DriverInstall folder, loads tables with
        /// Get_Driver_Data_4Local instead of downloading, skips system-project and BIOS handling,
        /// and uses GetExcptionAppInfoS4Local. SyncUI passes no argument, so isDistyVersion stays
        /// true, and only Get_Device_List receives it. Both the success and failure results carry
        /// Device_ID 0.
        /// </summary>
        private string gettingAllUpdatesList4Local(bool isDistyVersion = true)
        {
            string rtString = string.Empty;
            List<Device_Capability_Desp> lstUIs = null;
            Device_Capability_Desp uiDesp = null;
            List<UpdateItemInfo> lstUpdateItems = null;
            List<UpdateItemInfo> noUpdateItems = null;
            rtString = "driverlist";
            lstUIs = new List<Device_Capability_Desp>();
            uiDesp = new Device_Capability_Desp();
            lstUpdateItems = new List<UpdateItemInfo>();
            noUpdateItems = new List<UpdateItemInfo>();

            List<Norrano.DeviceDriver.PackageInfo> packageInfos = new List<Norrano.DeviceDriver.PackageInfo>();
            try
            {
                /////////The module check "DriverInstall" folder is exist or not.
                if (!Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DriverInstall")))
                {
                    // AppDomain.CurrentDomain.BaseDirectory is the application's own folder, so
                    // DriverInstall must sit beside the executable for the local flow to run.
                    GetFakeDevInfo();
                    GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingAllUpdatesList4Local", "DriverInstall folder is NOT exists.");
                    return rtString;
                }

                m_bLocalInstallFlag = true;

                if (RAW_Table_Info == null)
                {
                    // Created here, before GetMbPlatformId, because that method's model-name
                    // fallback calls RAW_Table_Info.GetSysFamily. It passes false, as the
                    // non-disty online flow does.
                    RAW_Table_Info = MB_Update_Lib.Driver_RAW_Table_Class.CreateInstance(false);
                }
                ///////////////////////////////////////////////////////////////////////////////////////////
                //1. Get BDR info from WMI, ModelName -> Motherboard Platform ID
                Get_Bdr_Info_fromWMI();
                if (BDR_INFO_Obj != null)
                {
                    m_MbPlatformID = GetMbPlatformId(BDR_INFO_Obj.ModelName);
                    GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingAllUpdatesList4Local Motherboard PlatformID is ", m_MbPlatformID.ToString());
                }
                // There is no system-project exception here: an unknown platform always ends the
                // local query.
                if (m_MbPlatformID == RgbCommon.MBIdentify.INTEL_UNKNOWN)
                {
                    GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingAllUpdatesList4Local", "Motherboard PlatformID is Unknown.");
                    GetFakeDevInfo();
                    return rtString;
                }

                if (m_MbPlatformID >= RgbCommon.MBIdentify.AMD_X370 && m_MbPlatformID != RgbCommon.MBIdentify.INTEL_Z10KN && m_MbPlatformID < RgbCommon.MBIdentify.INTEL_Z990)
                {
                    m_CpuVendor = RgbCommon.PLATFORM.AMD;
                }
                else
                {
                    m_CpuVendor = RgbCommon.PLATFORM.INTEL;
                }
                RAW_Table_Info.SetCpuVender(m_CpuVendor);
                RAW_Table_Info.SetMbPlatformID(m_MbPlatformID);
                //2. Get Package Info
                Get_PackageInfo(m_CpuVendor, m_MbPlatformID, ref packageInfos);
                //3. Call WMI to get HW device list
                Get_Device_List(isDistyVersion);
                //4. Get DriverData from local
                Get_Driver_Data_4Local();
                /////////////////////////////////////////////////////////////////////////////////////////////
                if (Pci_Info_Object == null || BDR_INFO_Obj == null)
                {
                    // Both BDR info and the device list are required, as in the disty online flow.
                    // GetExcptionAppInfoS4Local reads BDR_INFO_Obj in its AIBOOST case.
                    GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingAllUpdatesList4Local", "Pci_Info_Object or BDR_INFO_Obj is EMPTY.");
                    GetFakeDevInfo();
                    return rtString;
                }

                if (packageInfos == null || packageInfos.Count == 0)//packageInfo
                {
                    GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("gettingAllUpdatesList4Local", "packageInfo is EMPTY.");
                    GetFakeDevInfo();
                    return rtString;
                }
                /////////////////////////////////////////////////////////////////////////////////////////////
                //4. Get Driver Update list basic step
                if (!RAW_Table_Info.Get_Update_ListS(Pci_Info_Object, packageInfos, ref lstUpdateItems, ref noUpdateItems))
                {
                    GetFakeDevInfo();
                    return rtString;
                }
                //5. Get Exception List info if any
                SortListBySpecialCase(ref lstUpdateItems, ref noUpdateItems);
                // No SetAmdRaidDriverVerByPlatform or extended-table step runs in the local flow,
                // so the DriverTable versions are used exactly as read from disk.
                GetExcptionAppInfoS4Local(packageInfos, Pci_Info_Object, ref lstUpdateItems, ref noUpdateItems);
                SortListByNetworkDriver(ref lstUpdateItems, ref noUpdateItems);

            }
            catch (Exception er)
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("MBUpdate gettingAllUpdatesList4Local exception", er.Message);
                GetFakeDevInfo();
                return rtString;
            }

            uiDesp.Support_Flag = (int)Capability_Keys.Cap_Update;
            uiDesp.Device_Category_ID = (int)Category_ID_Enum.MB;
            uiDesp.Device_ID = 0;
            if (BDR_INFO_Obj == null)
            {
                uiDesp.Device_Desp_Name = "";
            }
            else
            {
                uiDesp.Device_Desp_Name = BDR_INFO_Obj.ModelName;
            }

            uiDesp.Ext_Desp = new Dictionary<string, string>();
            uiDesp.Ext_Desp.Add("Cap_Update", "Update_List");
            string updateItems = Json_Fun.Get_Json_String(lstUpdateItems, typeof(List<UpdateItemInfo>));
            uiDesp.Ext_Desp.Add("Update_List", updateItems);
            updateItems = string.Empty;
            updateItems = Json_Fun.Get_Json_String(noUpdateItems, typeof(List<UpdateItemInfo>));
            uiDesp.Ext_Desp.Add("Update_List_UpToDate", updateItems);

            lstUIs.Add(uiDesp);
            OnUIEvent(lstUIs);

            return rtString;
        }

        /// <summary>
        /// Publishes the descriptor the receiver gets when there is nothing to show: Device_ID 0,
        /// an empty name and empty strings for both list keys. Every failure exit in both query
        /// flows calls it and then returns.
        /// </summary>
        private void GetFakeDevInfo()
        {
            Device_Capability_Desp uiDesp = new Device_Capability_Desp();
            List<Device_Capability_Desp> lstUIs = new List<Device_Capability_Desp>();
            uiDesp.Support_Flag = (int)Capability_Keys.Cap_Update;
            uiDesp.Device_Category_ID = (int)Category_ID_Enum.MB;
            uiDesp.Device_ID = 0;
            uiDesp.Device_Desp_Name = "";
            uiDesp.Ext_Desp = new Dictionary<string, string>();
            uiDesp.Ext_Desp.Add("Cap_Update", "Update_List");
            string updateItems = "";
            uiDesp.Ext_Desp.Add("Update_List", updateItems);
            uiDesp.Ext_Desp.Add("Update_List_UpToDate", updateItems);
            lstUIs.Add(uiDesp);
            OnUIEvent(lstUIs);
        }

        /// <summary>
        /// Returns the stored driver-data version or an empty string. RegistryView.Registry64 reads
        /// the 64-bit view even from a 32-bit process, and CreateSubKey creates the key when it is
        /// missing, which needs write access to HKLM. Any failure, including denied access, is
        /// logged and gives an empty string.
        /// </summary>
        private string Get_DrvDataVer_From_Registry()
        {
            string szVersion = string.Empty;
            try
            {
                RegistryKey regVersion = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                // The ?. keeps a missing value from throwing; the null result then becomes an
                // empty string below.
                szVersion = regVersion.CreateSubKey(m_szRegeditPath).GetValue(REG_KEY_DRVDATAVER)?.ToString();
                if(string.IsNullOrEmpty(szVersion))
                {
                    szVersion = string.Empty;
                }
            }
            catch (Exception er)
            {
                szVersion = string.Empty;
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_DrvData_From_Registry get exception: ", er.Message);
            }
            return szVersion;
        }

        /// <summary>
        /// Writes the version under the current m_szRegeditPath. Empty input returns false without
        /// touching the registry, and a failed write is logged and also returns false.
        /// </summary>
        private bool Set_DrvDataVer_to_Registry(string szVersion)
        {
            bool rtStatus = false;
            if(string.IsNullOrEmpty(szVersion))
            {
                return rtStatus;
            }
            try
            {
                RegistryKey regVersion = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                regVersion.CreateSubKey(m_szRegeditPath).SetValue(REG_KEY_DRVDATAVER, szVersion);
                rtStatus = true;
            }
            catch (Exception er)
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Set_DrvData_From_Registry get exception: ", er.Message);
            }
            return rtStatus;
        }

        /// <summary>
        /// Asks the driver table object to download newer driver data, starting from the stored
        /// version. When it reports success with a non-empty new version, that version is stored
        /// for the next query.
        /// </summary>
        private void Check_DrvData_From_Http(bool isDistyVersion)
        {
            string szVersion = string.Empty;
            string szNewVersion = string.Empty;
            szVersion = Get_DrvDataVer_From_Registry();

            //2022/4/14 if Registry is NULL, using hardcode the initial version. 
            if (string.IsNullOrEmpty(szVersion))
            {
                szVersion = "22090101";
            }
            try
            {
                if (RAW_Table_Info == null)
                {
                    // The first place the online flow creates RAW_Table_Info, passing
                    // isDistyVersion through to CreateInstance.
                    RAW_Table_Info = MB_Update_Lib.Driver_RAW_Table_Class.CreateInstance(isDistyVersion);
                }
                if (RAW_Table_Info.Get_Driver_Data_from_Http(szVersion, ref szNewVersion) && !string.IsNullOrEmpty(szNewVersion))
                {
                    // The registry write result is ignored; if the write fails, the next query
                    // sends the old version again.
                    Set_DrvDataVer_to_Registry(szNewVersion);
                }
            }
            catch (Exception er)
            {
                // Clearing the field lets Get_Driver_Data recreate it later. Any use of it in
                // between, such as SetCpuVender, throws into the caller's catch.
                RAW_Table_Info = null;
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_Driver_Data get exception: ", er.Message);
            }
        }

        /// <summary>
        /// Call the method to get Driver_RAW_Table_Class
        /// </summary>
        private void Get_Driver_Data(bool isDistyVersion)
        {
            // Loads the four CSV tables named by DrvDataBaseFiles[0] to [3] into DriverDesp_RAW,
            // DriverTable_RAW, IDtoDriver_RAW and PCITable_RAW. The mapping is by position, so the
            // file list order must stay in step with these assignments. Both mode branches read
            // the same m_szDrvDataFolderPath.
            string szDrvDataPath = string.Empty;
            try
            {
                if (RAW_Table_Info == null)
                {
                    RAW_Table_Info = MB_Update_Lib.Driver_RAW_Table_Class.CreateInstance(isDistyVersion);
                }
                if (!isDistyVersion)
                {
                    szDrvDataPath = RAW_Table_Info.m_szDrvDataFolderPath;
                }
                else
                {
                    szDrvDataPath = RAW_Table_Info.m_szDrvDataFolderPath;
                }
                RAW_Table_Info.DriverDesp_RAW = MB_Update_Lib.Driver_Fun.Get_Driver_info(Path.Combine(szDrvDataPath, RAW_Table_Info.DrvDataBaseFiles[0]));
                RAW_Table_Info.DriverTable_RAW = MB_Update_Lib.Driver_Fun.Get_Driver_info(Path.Combine(szDrvDataPath, RAW_Table_Info.DrvDataBaseFiles[1]));
                RAW_Table_Info.IDtoDriver_RAW = MB_Update_Lib.Driver_Fun.Get_Driver_info(Path.Combine(szDrvDataPath, RAW_Table_Info.DrvDataBaseFiles[2]));
                RAW_Table_Info.PCITable_RAW = MB_Update_Lib.Driver_Fun.Get_Driver_info(Path.Combine(szDrvDataPath, RAW_Table_Info.DrvDataBaseFiles[3]));
                
            }
            catch (Exception er)
            {
                // A failure drops the whole object, including whatever Check_DrvData_From_Http set
                // up. The next RAW_Table_Info access in gettingAllUpdatesList then throws into its
                // catch.
                RAW_Table_Info = null;
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_Driver_Data get exception: ", er.Message);
            }
        }

        /// <summary>
        /// Call the method to get Driver_RAW_Table_Class
        /// </summary>
        private void Get_Driver_Data_4Local()
        {
            string szDrvDataPath = string.Empty;
            try
            {
                if (RAW_Table_Info == null)
                {
                    RAW_Table_Info = MB_Update_Lib.Driver_RAW_Table_Class.CreateInstance(false);
                }
                szDrvDataPath = RAW_Table_Info.m_szDrvDataFolderPath;
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_Driver_Data_4Local szDrvDataPath: ", szDrvDataPath);

                // Paths are built by concatenation, not Path.Combine, so m_szDrvDataFolderPath
                // must already end with a separator for these files to be found.
                RAW_Table_Info.DriverDesp_RAW = MB_Update_Lib.Driver_Fun.Get_Driver_info(szDrvDataPath + @"DriverDesp.csv");
                RAW_Table_Info.DriverTable_RAW = MB_Update_Lib.Driver_Fun.Get_Driver_info(szDrvDataPath + @"DriverTable.csv");
                RAW_Table_Info.IDtoDriver_RAW = MB_Update_Lib.Driver_Fun.Get_Driver_info(szDrvDataPath + @"IDtoDriver.csv");
                RAW_Table_Info.PCITable_RAW = MB_Update_Lib.Driver_Fun.Get_Driver_info(szDrvDataPath + @"PCITable.csv");
                
            }
            catch (Exception er)
            {
                // As in Get_Driver_Data, a failure leaves RAW_Table_Info null, and the local
                // flow's next use of it ends the query with the empty result.
                RAW_Table_Info = null;
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_Driver_Data get exception: ", er.Message);
            }
        }

        /// <summary>
        /// Get Mb Platform ID from Mb Model Name
        /// </summary>
        /// <param name="szMbModelName">Mb Model Name</param>
        /// <returns> RgbCommon.MBIdentify </returns>
        public RgbCommon.MBIdentify GetMbPlatformId(string szMbModelName)
        {
            // Maps a model name to a platform ID by case-sensitive substring search, where the
            // first branch that matches wins. Branch order therefore decides overlaps: a name
            // containing APM-A520 maps to AMD_B650 because that branch is tested before the one
            // with plain A520, which maps to AMD_X570. Examples: a name with B760 gives
            // INTEL_Z790, and one with H810 gives INTEL_Z890.
            RgbCommon.MBIdentify rtPlatformID = RgbCommon.MBIdentify.INTEL_UNKNOWN;

            if (szMbModelName.IndexOf("Z990") >= 0 ||
                szMbModelName.IndexOf("Z970") >= 0 ||
                szMbModelName.IndexOf("W980") >= 0 ||
                szMbModelName.IndexOf("B960") >= 0)
            {
                rtPlatformID = RgbCommon.MBIdentify.INTEL_Z990;
            }
            else if (szMbModelName.IndexOf("Z890") >= 0 ||
                szMbModelName.IndexOf("B860") >= 0 ||
                szMbModelName.IndexOf("H810") >= 0 ||
                szMbModelName.IndexOf("Q870") >= 0 ||
                szMbModelName.IndexOf("W880") >= 0)
            {
                rtPlatformID = RgbCommon.MBIdentify.INTEL_Z890;
            }
            else if (szMbModelName.IndexOf("Z790") >= 0 || szMbModelName.IndexOf("B760") >= 0)
            {
                rtPlatformID = RgbCommon.MBIdentify.INTEL_Z790;
            }
            else if (szMbModelName.IndexOf("Z690") >= 0 || szMbModelName.IndexOf("B660") >= 0 || szMbModelName.IndexOf("H610") >= 0)
            {
                rtPlatformID = RgbCommon.MBIdentify.INTEL_Z690;
            }
            else if (szMbModelName.IndexOf("W790") >= 0)
            {
                rtPlatformID = RgbCommon.MBIdentify.INTEL_W790;
            }
            else if (szMbModelName.IndexOf("X670") >= 0 || szMbModelName.IndexOf("B650") >= 0 || szMbModelName.IndexOf("A620") >= 0 || szMbModelName.IndexOf("TRX50") >= 0 || szMbModelName.IndexOf("WRX90") >= 0 || szMbModelName.IndexOf("APM-A520") >= 0)
            {
                rtPlatformID = RgbCommon.MBIdentify.AMD_B650;
            }
            else if (szMbModelName.IndexOf("A520") >= 0 || szMbModelName.IndexOf("B550") >= 0 || szMbModelName.IndexOf("X570") >= 0 || szMbModelName.IndexOf("X470") >= 0 || szMbModelName.IndexOf("B450") >= 0)
            {
                rtPlatformID = RgbCommon.MBIdentify.AMD_X570;
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("szMbModelName : ", rtPlatformID.ToString());
            }
            else if (szMbModelName.IndexOf("X870") >= 0 || szMbModelName.IndexOf("B850") >= 0 || szMbModelName.IndexOf("B840") >= 0)
            {
                //For AMD X870/B850
                rtPlatformID = RgbCommon.MBIdentify.AMD_X870;
            }

            // Fallback for names with no chipset token. SUPREME 5, PRIME 5, SUPREME 3 or PRIME 3
            // trigger a system family lookup through RAW_Table_Info, so the object must already
            // exist. Example: a name with PRIME 5 and a family holding B850 gives AMD_X870; a
            // family holding none of X870, B850, Z890 or B860 stays unknown.
            if (rtPlatformID == RgbCommon.MBIdentify.INTEL_UNKNOWN)
            {
                //Support SUPREME 5 / PRIME 5 and SUPREME 3 / PRIME 3 from AMD X870/B850 / Intel Z890/Z790 family
                if (szMbModelName.Contains("SUPREME 5") || szMbModelName.Contains("PRIME 5") || szMbModelName.Contains("SUPREME 3") || szMbModelName.Contains("PRIME 3"))
                {
                    string szSysFamily = RAW_Table_Info.GetSysFamily();
                    if (szSysFamily.IndexOf("X870") >= 0 || szSysFamily.IndexOf("B850") >= 0)
                    {
                        rtPlatformID = RgbCommon.MBIdentify.AMD_X870;
                    }
                    else if (szSysFamily.IndexOf("Z890") >= 0 || szSysFamily.IndexOf("B860") >= 0)
                    {
                        rtPlatformID = RgbCommon.MBIdentify.INTEL_Z890;
                    }
                }
            }

            // Unknown is never returned; the method throws NotSupportedException instead, and both
            // query flows catch it and publish the empty result.
            if (rtPlatformID == RgbCommon.MBIdentify.INTEL_UNKNOWN)
            {
                throw new NotSupportedException();
            }
            return rtPlatformID;
        }

        /// <summary>
        /// Scan device in this OS 
        /// </summary>
        /// <param name="bIsDistyVersion">Normal version or CKD version -> True is Normal version, False is CKD version</param>
        private void Get_Device_List(bool bIsDistyVersion)
        {
            // Scans only while Pci_Info_Object is null, so later queries on the same instance
            // reuse the first scan and do not see devices that appeared since. CreateInstance
            // receives true in both modes.
            try
            {
                Search_MB_Device_Lib.Search_MB_Device_Class sDevice;
                sDevice = Search_MB_Device_Lib.Search_MB_Device_Class.CreateInstance(true);
                if (Pci_Info_Object == null)
                {
                    Pci_Info_Object = new List<MB_Update_Lib.PCI_Device_Info>();
                    sDevice.Search_All_Devices();
                    // The list is created before the scan, so a scan that finds nothing leaves an
                    // empty, non-null list, which passes the callers' null checks.
                    if (sDevice.Devices_List.Count > 0)
                    {
                        foreach (MB_Update_Lib.PCI_Device_Info item in sDevice.Devices_List)
                        {
                            Pci_Info_Object.Add(item);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                // A failed scan resets the cache, so the next query scans again.
                Pci_Info_Object = null;
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_Device_List get exception: ", er.Message);
            }
        }

        /// <summary>
        /// Get BDR Info from WMI
        /// </summary>
        private void Get_Bdr_Info_fromWMI()
        {
            try
            {
                // A fresh object is created first so values from an earlier query are never mixed
                // in. Three calls on the ACPI WMI instance then fill part number, version and
                // model name from each result's Value property. Convert.ToString turns a null
                // Value into an empty string, and any exception sets the field to null.
                BDR_INFO_Obj = new MB_Update_Lib.MB_BDR_Info_Class();
                ManagementObject GSA1_ACPIMethodObj = new ManagementObject("root\\WMI", "GSA1_ACPIMethod.InstanceName='ACPI\\PNP0C14\\GSADEV0_0'", null);
                ManagementBaseObject WMIInputParams;
                ManagementBaseObject methodResult;
                // Execute the method and obtain the return values.
                WMIInputParams = null;
                methodResult = GSA1_ACPIMethodObj.InvokeMethod("GsaGetFWTagString", WMIInputParams, null);
                BDR_INFO_Obj.BiosPartNumber = Convert.ToString(methodResult["Value"]);

                WMIInputParams = null;
                methodResult = GSA1_ACPIMethodObj.InvokeMethod("GsaGetFWVerString", WMIInputParams, null);
                BDR_INFO_Obj.BiosVersion = Convert.ToString(methodResult["Value"]);
                
                WMIInputParams = null;
                methodResult = GSA1_ACPIMethodObj.InvokeMethod("GsaGetFWPrjString", WMIInputParams, null);
                BDR_INFO_Obj.ModelName = Convert.ToString(methodResult["Value"]);

                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_Bdr_Info_fromWMI ", BDR_INFO_Obj.BiosPartNumber + " : " + BDR_INFO_Obj.BiosVersion + " : " + BDR_INFO_Obj.ModelName);
            }
            catch (Exception er)
            {
                BDR_INFO_Obj = null;
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_Bdr_Info get exception:", er.Message);
            }
        }

        /// <summary>
        /// Returns true only when the tHttp value under m_szRegeditPath equals the fixed reference
        /// address, ignoring case. A missing value, a different value or a registry failure gives
        /// false.
        /// </summary>
        private bool CheckRegInternalServer()
        {
            bool rtStatus = false;            
            string szThttp = string.Empty;
            string szReferUrl = @"https://downloads.example/FileList/Swhttp/LiveUpdate4_Backup/";
            
            try
            {
                RegistryKey regTestServer = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                szThttp = regTestServer.CreateSubKey(m_szRegeditPath).GetValue(REG_KEY_THTTP)?.ToString();
                if (szThttp == null)
                {
                    return rtStatus;
                }
                if (string.Equals(szThttp.ToLower(), szReferUrl.ToLower(), StringComparison.OrdinalIgnoreCase))
                {
                    rtStatus = true;
                }
            }
            catch (Exception er)
            {
                szThttp = string.Empty;
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("CheckRegTestServer get exception: ", er.Message);
            }
            return rtStatus;
        }

        /// <summary>
        /// Get PackageInfo from */DriverData/Package.csv
        /// </summary>
        /// <param name="cpuPlatform">CPU Vendor</param>
        /// <param name="mbPlatformID">Mb icon name</param>
        /// <param name="packageInfo">Output package info</param>
        private void Get_PackageInfo(RgbCommon.PLATFORM cpuPlatform, RgbCommon.MBIdentify mbPlatformID, ref List<Norrano.DeviceDriver.PackageInfo> packageInfo)
        {
            // Builds the package list from two CSVs in the driver-data folder. First comes a
            // platform file picked by vendor and platform ID, copied so only DriverID,
            // DisplayName, PackageType and the three registry fields are kept; then every
            // Package.csv row is appended as read. If Package.csv is missing the caller's list is
            // left as it was; on an exception it becomes null. RAW_Table_Info must exist for the
            // folder path.
            Norrano.DeviceDriver.PackageInfoAssistant packageInfoAssistant = new Norrano.DeviceDriver.PackageInfoAssistant();
            List<Norrano.DeviceDriver.PackageInfo> packageInfoAPs = new List<Norrano.DeviceDriver.PackageInfo>();

            packageInfoAssistant.FilePath = Path.Combine(RAW_Table_Info.m_szDrvDataFolderPath,"Package.csv");
            if (!File.Exists(packageInfoAssistant.FilePath))
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Package info is NOT Exist, the path:", packageInfoAssistant.FilePath);
                return;
            }

            try
            {
                string szFileName = string.Empty;
                string szDataFolder = string.Empty;
                string szPackagePath = packageInfoAssistant.FilePath;
                // The folder is cut at the last backslash of the combined path, so
                // C:\Data\Package.csv gives C:\Data, and the platform file is looked up there.
                int nIndex = szPackagePath.LastIndexOf(@"\");
                szDataFolder = szPackagePath.Substring(0, nIndex);

                // Vendor AMD always uses Package-AMD.csv. On INTEL, the 600, 700, W790 and 800
                // files cover their listed IDs, and every other INTEL ID falls to
                // Package-Intel-900.csv, including INTEL_Z990 from GetMbPlatformId.
                if (cpuPlatform == RgbCommon.PLATFORM.AMD)
                {
                    szFileName = "Package-AMD.csv";
                    if (mbPlatformID == RgbCommon.MBIdentify.AMD_X870)
                    {
                        // Clearing the shared flag stops ExDrv_Dragon items in both exception
                        // methods, for this and later queries, until a new instance is
                        // constructed.
                        m_bIsShowDragonFlag = false;
                    }
                }
                else
                {
                    if (mbPlatformID == RgbCommon.MBIdentify.INTEL_Z690 || mbPlatformID == RgbCommon.MBIdentify.INTEL_Z690_AORUS || mbPlatformID == RgbCommon.MBIdentify.INTEL_B660 || mbPlatformID == RgbCommon.MBIdentify.INTEL_H670)
                    {
                        szFileName = "Package-Intel-600.csv";
                    }
                    else if (mbPlatformID == RgbCommon.MBIdentify.INTEL_Z790 || mbPlatformID == RgbCommon.MBIdentify.INTEL_Z790_AORUS || mbPlatformID == RgbCommon.MBIdentify.INTEL_Z790_SERVER || mbPlatformID == RgbCommon.MBIdentify.INTEL_B760)
                    {
                        szFileName = "Package-Intel-700.csv";
                    }
                    else if (mbPlatformID == RgbCommon.MBIdentify.INTEL_W790)
                    {
                        szFileName = "Package-Intel-W790.csv";
                    }
                    else if (mbPlatformID == RgbCommon.MBIdentify.INTEL_Z890)
                    {
                        szFileName = "Package-Intel-800.csv";
                        //2022/9/30 hide dragon button for definition
                        m_bIsShowDragonFlag = false;
                    }
                    else  //New platform change to another Driver Package rule
                    {
                        //2022/7/28 for New rule.
                        szFileName = "Package-Intel-900.csv";
                        //2024/4/18 hide dragon button for definition
                        m_bIsShowDragonFlag = false;
                    }
                }

                packageInfoAssistant.FilePath = Path.Combine(szDataFolder, szFileName);
                packageInfoAssistant.Read(ref packageInfoAPs);
                packageInfo = packageInfoAPs.Select(s => new Norrano.DeviceDriver.PackageInfo
                {
                    DriverID = s.DriverID,
                    DisplayName = s.DisplayName,
                    PackageType = s.PackageType,
                    RegistryKeyView = s.RegistryKeyView,
                    RegistryKeyPath = s.RegistryKeyPath,
                    RegistryKeyName = s.RegistryKeyName,
                }).ToList();


                //////////////Merge the package.csv information
                packageInfoAPs = new List<Norrano.DeviceDriver.PackageInfo>();
                szFileName = "Package.csv";
                packageInfoAssistant.FilePath = Path.Combine(szDataFolder, szFileName);
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Package2 info the path is ", packageInfoAssistant.FilePath);
                packageInfoAssistant.Read(ref packageInfoAPs);
                // Package.csv rows follow the platform rows, so the exception methods visit them
                // afterwards, which affects the front-insertion order there.
                foreach (var item in packageInfoAPs)
                {
                    packageInfo.Add(item);
                }
            }
            catch (Exception er)
            {
                packageInfo = null;
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_PackageInfo", er.Message);
            }
        }

        /// <summary>
        /// Check exception PackageInfos and return cm matched List
        /// </summary>
        /// <param name="packageInfos">the list of Package info from Package.csv</param>
        /// <param name="HW_Devices">the list of PCI device</param>
        /// <param name="lstUpdateItems">the original list of update items</param>
        private void GetExcptionAppInfo(List<Norrano.DeviceDriver.PackageInfo> packageInfos, List<MB_Update_Lib.PCI_Device_Info> HW_Devices, ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems, bool isDistyFlag = true)
        {
            // Adds exception packages, decided by rules rather than the driver table, to both
            // lists; Hotfix packages are skipped. Exactly one of three switches applies, chosen by
            // the flags: system-project mode, non-disty or disty. Each package that passes is
            // looked up twice through Get_Update_Special_List_By_Registry, once for the pending
            // list and once for the up-to-date list, and either lookup may return null.
            bool isInstall = false;
            UpdateItemInfo updateItemInfo = new UpdateItemInfo();
            RgbCommon.PLATFORM cpuPlatform = RgbCommon.PLATFORM.INTEL;
            MB_Update_Lib.IteDevFw itedev = new MB_Update_Lib.IteDevFw(isDistyFlag);

            // A null package list adds nothing to either list.
            if (packageInfos == null)
            {
                return;
            }

            cpuPlatform = m_CpuVendor;

            foreach (var item in packageInfos)
            {
                isInstall = false;
                //check the Item Type is Exe or Registry
                if (item.PackageType != Norrano.DeviceDriver.PackageTypes.Hotfix)
                {
                    /////GiMATE will not support EC
                    if (m_bIsSystemProjectID)
                    {
                        // In system-project mode only the two AI OC IDs can be added, each behind
                        // its RAW_Table_Info support check; EC and every other ID are refused.
                        switch((MB_Update_Lib.ExceptionDriverID)item.DriverID)
                        {
                            //EC for Gimate
                            case MB_Update_Lib.ExceptionDriverID.EC:
                            {
                                isInstall = false;
                            }
                            break;
                            
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_INTEL_AI_OC:
                            {
                                if (RAW_Table_Info.CheckIntelAiOcSupport())
                                {
                                    isInstall = true;
                                }

                            }
                            break;

                            case MB_Update_Lib.ExceptionDriverID.ExDrv_AMD_AI_OC:
                            {
                                if (RAW_Table_Info.CheckAmdAiOcSupport())
                                {
                                    isInstall = true;
                                }
                            }
                            break;
                            default:
                            {
                                isInstall = false;
                            }
                            break;
                        }
                    }
                    if(!isDistyFlag && !m_bIsSystemProjectID)
                    {
                        // Non-disty mode offers GimateMeWUI unconditionally and ExDrv_XTU only
                        // when the vendor is INTEL and XTU support is reported; every other ID is
                        // refused.
                        switch ((MB_Update_Lib.ExceptionDriverID)item.DriverID)
                        {
                            //ME for CKD only
                            case MB_Update_Lib.ExceptionDriverID.GimateMeWUI:
                            {
                                isInstall = true;
                            }
                            break;

                            //XTU
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_XTU:
                            {
                                if (cpuPlatform == RgbCommon.PLATFORM.INTEL && RAW_Table_Info.CheckXTUSupport())
                                {
                                    isInstall = true;
                                }
                            }
                            break;
                            default:
                            {
                                isInstall = false;
                            }
                            break;
                        }

                    }
                    if(isDistyFlag && !m_bIsSystemProjectID)
                    {
                        // Disty mode has the fullest rule set: each ID has its own check, ME is
                        // refused and GimateMeWUI is always offered.
                        switch ((MB_Update_Lib.ExceptionDriverID)item.DriverID)
                        {
                            //norton
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_Norton:
                            {
                                // isInstall becomes true only when CheckNortonOemSupport returns
                                // false.
                                if (RAW_Table_Info.CheckNortonOemSupport())
                                {
                                }
                                else
                                {
                                    isInstall = true;
                                }
                            }
                            break;

                            //ME for CKD only
                            case MB_Update_Lib.ExceptionDriverID.ME:
                            {
                                //2022/3/2 This is used for GCC support which OEM.ini is 2.11.x and s4 is disable.
                                isInstall = false;
                            }
                            break;

                            //Me for WebUI only
                            case MB_Update_Lib.ExceptionDriverID.GimateMeWUI:
                            {
                                //2022/3/2 This is used for GCC support which OEM.ini is 2.11.x and s4 is disable.
                                isInstall = true;
                            }
                            break;

                            //DragonLan
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_Dragon:
                            {
                                // Depends on m_bIsShowDragonFlag, which Get_PackageInfo clears for
                                // AMD_X870, INTEL_Z890 and the fallback INTEL platforms. While it
                                // is clear, the LAN list check is not even made.
                                if (m_bIsShowDragonFlag)
                                {
                                    isInstall = RAW_Table_Info.Check_RealtekLan_List(HW_Devices);
                                }
                            }
                            break;

                            //CrossFires
                            case MB_Update_Lib.ExceptionDriverID.CrossFires:
                            {
                                if (RAW_Table_Info.CheckCFSupport())
                                {
                                    isInstall = true;
                                }
                            }
                            break;

                            //Ryzen Master for AMD
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_RyzenMaster:
                            {
                                if (cpuPlatform == RgbCommon.PLATFORM.AMD && m_MbPlatformID != RgbCommon.MBIdentify.AMD_X570)
                                {
                                    isInstall = false;
                                }
                            }
                            break;

                            //Ryzen Master X570 for AMD special
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_RyzenMaster_AM4:
                            {
                                if (cpuPlatform == RgbCommon.PLATFORM.AMD && m_MbPlatformID == RgbCommon.MBIdentify.AMD_X570)
                                {
                                    isInstall = false;
                                }
                            }
                            break;

                            //XTU
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_XTU:
                            {
                                if (cpuPlatform == RgbCommon.PLATFORM.INTEL && RAW_Table_Info.CheckXTUSupport())
                                {
                                    isInstall = true;
                                }
                            }
                            break;

                            //AI Boost for Intel
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_AIBOOST:
                            {
                                // Reads BDR_INFO_Obj, which the disty branch of
                                // gettingAllUpdatesList has already checked for null.
                                // CheckAiBoostSupport returns true for one part number only.
                                isInstall = CheckAiBoostSupport(BDR_INFO_Obj.BiosPartNumber);
                            }
                            break;
                        
                            //intel AI OC for MSFT
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_INTEL_AI_OC:
                            {
                                if (RAW_Table_Info.CheckIntelAiOcSupport())
                                {
                                    isInstall = true;
                                }

                            }
                            break;

                            //AMD AI OC for MSFT
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_AMD_AI_OC:
                            {
                                if (RAW_Table_Info.CheckAmdAiOcSupport())
                                {
                                    isInstall = true;
                                }
                            }
                            break;

                            //AMD XD3
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_AMD_X3D:
                            {
                                // || evaluates left to right, so
                                // TryEnablePrivilegeAndCheckTurboModeVar always runs first, and
                                // CheckAmdX3dSupport runs only when it returns false. The vendor
                                // test comes last, so both checks may run on INTEL systems too.
                                if ((RAW_Table_Info.TryEnablePrivilegeAndCheckTurboModeVar() || RAW_Table_Info.CheckAmdX3dSupport()) && cpuPlatform == RgbCommon.PLATFORM.AMD)
                                {
                                    isInstall = true;
                                }
                            }
                            break;

                            //Google Chrome
                            case MB_Update_Lib.ExceptionDriverID.ExDrv_Google_Chrome:
                            {
                                IntPtr hwnd = IntPtr.Zero;
                                // The flag constant and a zero window handle go straight to the
                                // native check, and isInstall takes its result.
                                isInstall = MB_Update_Lib.GoogleNativeMethods.GoogleChromeCompatibilityCheck(false ,MB_Update_Lib.GoogleNativeMethods.GCAPI_INVOKED_UAC_ELEVATION , hwnd);
                            }
                            break;
                        
                            //Nothing
                            default:
                            {
                                isInstall = false;
                            }
                            break;
                        }
                    }

                    // The first lookup (false) feeds the pending list and the second (true) feeds
                    // the up-to-date list. A package can therefore appear in either list, both or
                    // neither.
                    if (isInstall)
                    {
                        updateItemInfo = RAW_Table_Info.Get_Update_Special_List_By_Registry(item.DriverID, item, false);
                        if (updateItemInfo != null)
                        {
                            // ExDrv_Google_Chrome and ExDrv_Norton items are inserted at index 0
                            // and the rest are appended. Since packages are visited in list order,
                            // when both are present the one visited later ends up first. The
                            // ExDrv_Google_Chrome pending item is also marked UwpApp, with
                            // NewVersion set to Latest.
                            updateItemInfo.ItemType = UpdateType.GameWin;
                            //Google Need to install 1st.
                            if(item.DriverID == (int)MB_Update_Lib.ExceptionDriverID.ExDrv_Google_Chrome)
                            {
                                updateItemInfo.Product = Category_ID_Enum.UwpApp;
                                updateItemInfo.NewVersion = "Latest";
                                lstUpdateItems.Insert(0, updateItemInfo);
                            }
                            //Norton need to install 1st.
                            else if (item.DriverID == (int)MB_Update_Lib.ExceptionDriverID.ExDrv_Norton)
                            {
                                lstUpdateItems.Insert(0, updateItemInfo);
                            }
                            else
                            {
                                lstUpdateItems.Add(updateItemInfo);
                            }
                            
                        }
                        
                        updateItemInfo = RAW_Table_Info.Get_Update_Special_List_By_Registry(item.DriverID, item, true);
                        if (updateItemInfo != null)
                        {
                            // Same front-or-append rule for the up-to-date list. The
                            // ExDrv_Google_Chrome item here is marked UwpApp but keeps the
                            // NewVersion the lookup gave it.
                            updateItemInfo.ItemType = UpdateType.GameWin;
                            //Google Need to install 1st.
                            if (item.DriverID == (int)MB_Update_Lib.ExceptionDriverID.ExDrv_Google_Chrome)
                            {
                                updateItemInfo.Product = Category_ID_Enum.UwpApp;
                                noUpdateItems.Insert(0, updateItemInfo);
                            }
                            //Norton need to install 1st.
                            else if (item.DriverID == (int)MB_Update_Lib.ExceptionDriverID.ExDrv_Norton)
                            {
                                noUpdateItems.Insert(0, updateItemInfo);
                            }
                            else
                            {
                                noUpdateItems.Add(updateItemInfo);
                            }
                        }
                    }

                }
            }
        }

        //Replace the file name in the URL with the Ryzen Master package.
        private string SpecialCaseChangeUrl(string sourUrl)
        {
            // Keeps everything up to and including the last slash and appends the fixed file name,
            // so a/b/old.exe becomes a/b/ followed by that name. With no slash in the input, the
            // result is an empty string.
            string targetUrl = string.Empty;
            string targetFileName = string.Empty;

            targetFileName = "676_2.14.1.3277_AMDRYZENMASTER.EXE";

            int nLastIndex = sourUrl.LastIndexOf('/');
            if (nLastIndex >= 0)
            {
                targetUrl = sourUrl.Substring(0, nLastIndex + 1) + targetFileName;
            }
            return targetUrl;
        }

        /// <summary>
        /// Check whether the BIOS part number is a system project ID.
        /// </summary>
        /// <param name="partnumber">Bios part number</param>
        private bool CheckSystemProjectIdSupport(string partnumber)
        {
            // True when the part number equals a SystemProjectId entry (case ignored) or when its
            // third-from-last character is 9. Example: ABCDE9FG has 9 at index 5 of 8, so it
            // qualifies without being listed. A null part number would throw at ToUpper; the WMI
            // values cannot be null because they pass through Convert.ToString.
            bool isSpecialSku = false;

            foreach (var item in SystemProjectId)
            {
                if (string.Equals(partnumber.ToUpper(), item, StringComparison.OrdinalIgnoreCase))
                {
                    isSpecialSku = true;
                    break;
                }
            }

            if(!isSpecialSku && IsThirdFromLastNine(partnumber))
            {
                isSpecialSku = true;
            }
            return isSpecialSku;
        }

        private bool IsThirdFromLastNine(string s)
        {
            // Strings shorter than three characters return false, so an empty part number never
            // qualifies through this rule.
            return s.Length >= 3 && s[s.Length - 3] == '9';
        }

        private bool CheckAiBoostSupport(string partnumber)
        {
            // True only for one fixed part number, compared without regard to case.
            bool isSpecialSku = false;
            if (string.Equals(partnumber.ToUpper(), "8ARPT711", StringComparison.OrdinalIgnoreCase))
            {
                isSpecialSku = true;
            }
            return isSpecialSku;
        }

        private bool CheckSmartBackupSupport(string partnumber)
        {
            // The opposite pattern: support is reported for every part number except one fixed
            // value.
            bool isSupported = true;
            if (string.Equals(partnumber.ToUpper(), "8ARPT053", StringComparison.OrdinalIgnoreCase))
            {
                isSupported = false;
            }
            return isSupported;
        }

        /// <summary>
        /// With special sort by core components
        /// </summary>
        /// <param name="lstUpdateItems"></param>
        /// <param name="noUpdateItems"></param>
        private void SortListBySpecialCase(ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems)
        {
            // For each SortbySpecial name, moves the first matching pending item to the end, so
            // [A, S, B] becomes [A, B, S]. Only if that happened is the first matching up-to-date
            // item moved the same way. The outer loop stops after the first name found in both
            // lists. An empty pending list returns at once and leaves the up-to-date list
            // unsorted.
            bool isSpecialFlag = false;
            int nRowIndex = 0;
            if (lstUpdateItems.Count == 0)
            {
                return;
            }

            foreach (var temSP in SortbySpecial)
            {
                foreach (var item in lstUpdateItems)
                {
                    if(string.Equals(temSP.ToUpper(), item.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        // The break right after RemoveAt and Add ends the foreach before it
                        // advances. That is what keeps enumeration of a changed List from throwing
                        // InvalidOperationException.
                        var temData = lstUpdateItems[nRowIndex];
                        lstUpdateItems.RemoveAt(nRowIndex);
                        lstUpdateItems.Add(temData);
                        isSpecialFlag = true;
                    }
                    if (isSpecialFlag)
                    {
                        break;
                    }
                    nRowIndex++;
                }

                //Sort for no-update items
                if (isSpecialFlag)
                {
                    isSpecialFlag = false;
                    nRowIndex = 0;
                    foreach (var item in noUpdateItems)
                    {
                        if (string.Equals(temSP.ToUpper(), item.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            // Same move-and-break step for the up-to-date list; the break again
                            // comes before the enumerator advances.
                            var temData = noUpdateItems[nRowIndex];
                            noUpdateItems.RemoveAt(nRowIndex);
                            noUpdateItems.Add(temData);
                            isSpecialFlag = true;
                        }
                        if (isSpecialFlag)
                        {
                            break;
                        }
                        nRowIndex++;
                    }
                }
                if (isSpecialFlag)
                {
                    break;
                }
                else
                {
                    // nRowIndex restarts at zero for the next name, whether or not the pending
                    // list matched.
                    nRowIndex = 0;
                }
            }
        }

        private void SortListByNetworkDriver(ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems)
        {
            // Moves every item whose name matches a LAN_Special entry to the end of each list,
            // keeping the relative order of the moved items. Names are processed in LAN_Special
            // order, so items for later names end up behind those for earlier ones. An empty
            // pending list returns at once and leaves the up-to-date list unsorted.
            bool isSpecialFlag = false;
            int nRowNum = 0;

            if (lstUpdateItems.Count == 0)
            {
                return;
            }

            foreach (var temSP in LAN_Special)
            {
                nRowNum = lstUpdateItems.Count();
                
                for (int i = 0; i < nRowNum; i++)
                {
                    var item = lstUpdateItems[i];
                    if (string.Equals(temSP.ToUpper(), item.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        var temData = lstUpdateItems[i];
                        lstUpdateItems.RemoveAt(i);
                        lstUpdateItems.Add(temData);
                        isSpecialFlag = true;
                    }
                    if (isSpecialFlag)
                    {
                        //Adding this logic is that the first is null.
                        nRowNum--;
                        // Lowering nRowNum keeps moved items at the tail from being checked again,
                        // and stepping i back rechecks the item that shifted into slot i. Trace
                        // with L matching: [L, X, L] becomes [X, L, L] with the bound at 2; the
                        // second L is then moved with the bound at 1, and the loop ends.
                        i--;
                        isSpecialFlag = false;
                    }
                }
                isSpecialFlag = false;

                //Sort for no-update items
                nRowNum = noUpdateItems.Count();

                for (int i = 0; i < nRowNum; i++)
                {
                    var item = noUpdateItems[i];
                    if (string.Equals(temSP.ToUpper(), item.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        var temData = noUpdateItems[i];
                        noUpdateItems.RemoveAt(i);
                        noUpdateItems.Add(temData);
                        isSpecialFlag = true;
                    }
                    if (isSpecialFlag)
                    {
                        //Adding this logic is that the first is null.
                        nRowNum--;
                        // Same bound-and-index adjustment for the up-to-date list.
                        i--;
                        isSpecialFlag = false;
                    }
                }
            }
        }

        /// <summary>
        /// Check exception PackageInfos and return cm matched List
        /// </summary>
        /// <param name="packageInfos">the list of package info</param>
        /// <param name="HW_Devices">PCI device</param>
        /// <param name="lstUpdateItems">original list of update items</param>
        private void GetExcptionAppInfoS4Local(List<Norrano.DeviceDriver.PackageInfo> packageInfos, List<MB_Update_Lib.PCI_Device_Info> HW_Devices, ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems)
        {
            // Local-flow counterpart of GetExcptionAppInfo, with a single switch and no mode
            // flags: there is no EC, system-project, X3D or ExDrv_Google_Chrome handling.
            // ExDrv_RyzenMaster is offered when the vendor is AMD and the platform is not
            // AMD_X570, and ExDrv_RyzenMaster_AM4 only on AMD_X570.
            bool isInstall = false;
            UpdateItemInfo updateItemInfo = new UpdateItemInfo();
            RgbCommon.PLATFORM cpuPlatform = RgbCommon.PLATFORM.INTEL;
            MB_Update_Lib.IteDevFw itedev = new MB_Update_Lib.IteDevFw(false);

            // A null package list adds nothing to either list.
            if (packageInfos == null)
            {
                return;
            }

            cpuPlatform = m_CpuVendor;

            foreach (var item in packageInfos)
            {
                isInstall = false;
                //check the Item Type is Exe or Registry
                if (item.PackageType != Norrano.DeviceDriver.PackageTypes.Hotfix)
                {
                    //set extention in the List
                    switch ((MB_Update_Lib.ExceptionDriverID)item.DriverID)
                    {

                        //norton
                        case MB_Update_Lib.ExceptionDriverID.ExDrv_Norton:
                            {
                                if (RAW_Table_Info.CheckNortonOemSupport())
                                {
                                }
                                else
                                {
                                    isInstall = true;
                                }
                            }
                            break;

                        //Me to disable FW exceptionDriverID = 673 for Local Install
                        case MB_Update_Lib.ExceptionDriverID.ME:
                            {
                                // ME is never offered locally, while GimateMeWUI always is.
                                isInstall = false;
                            }
                            break;

                        //Me for WebUI
                        case MB_Update_Lib.ExceptionDriverID.GimateMeWUI:
                            {
                                isInstall = true;
                            }
                            break;

                        //DragonLan
                        case MB_Update_Lib.ExceptionDriverID.ExDrv_Dragon:
                            {
                                ////2022/9/30 Check dragon nic for defination
                                if (m_bIsShowDragonFlag) 
                                {
                                    isInstall = RAW_Table_Info.Check_RealtekLan_List(HW_Devices);
                                }
                            }
                            break;

                        //CrossFires
                        case MB_Update_Lib.ExceptionDriverID.CrossFires:
                            {
                                if (RAW_Table_Info.CheckCFSupport())
                                {
                                    isInstall = true;
                                }
                            }
                            break;

                        //Ryzen Master for AMD
                        case MB_Update_Lib.ExceptionDriverID.ExDrv_RyzenMaster:
                            {
                                if (cpuPlatform == RgbCommon.PLATFORM.AMD && m_MbPlatformID != RgbCommon.MBIdentify.AMD_X570)
                                {
                                    isInstall = true;
                                }
                            }
                            break;
                        //Ryzen Master X570 for AMD special
                        case MB_Update_Lib.ExceptionDriverID.ExDrv_RyzenMaster_AM4:
                            {
                                if (cpuPlatform == RgbCommon.PLATFORM.AMD && m_MbPlatformID == RgbCommon.MBIdentify.AMD_X570)
                                {
                                    isInstall = true;
                                }
                            }
                            break;

                        //XTU
                        case MB_Update_Lib.ExceptionDriverID.ExDrv_XTU:
                            {
                                if (cpuPlatform == RgbCommon.PLATFORM.INTEL && RAW_Table_Info.CheckXTUSupport())
                                {
                                    isInstall = true;
                                }
                            }
                            break;

                        //AI Boost for Intel
                        case MB_Update_Lib.ExceptionDriverID.ExDrv_AIBOOST:
                            {
                                // gettingAllUpdatesList4Local checks BDR_INFO_Obj for null before
                                // this method runs, so this read has a value.
                                isInstall = CheckAiBoostSupport(BDR_INFO_Obj.BiosPartNumber);
                            }
                            break;
                        
                        //intel AI OC for MSFT
                        case MB_Update_Lib.ExceptionDriverID.ExDrv_INTEL_AI_OC:
                            {
                                if (RAW_Table_Info.CheckIntelAiOcSupport())
                                {
                                    isInstall = true;
                                }
                            }
                            break;

                        //AMD AI OC for MSFT
                        case MB_Update_Lib.ExceptionDriverID.ExDrv_AMD_AI_OC:
                            {
                                if (RAW_Table_Info.CheckAmdAiOcSupport())
                                {
                                    isInstall = true;
                                }
                            }
                            break;
                            //Nothing
                        default:
                            {
                                isInstall = false;
                            }
                            break;
                    }

                    if (isInstall)
                    {
                        updateItemInfo = RAW_Table_Info.Get_Update_Special_List_By_Registry(item.DriverID, item, false);
                        if (updateItemInfo != null)
                        {
                            updateItemInfo.ItemType = UpdateType.GameWin;

                            //Norton need install 1st.
                            if (item.DriverID == (int)MB_Update_Lib.ExceptionDriverID.ExDrv_Norton)
                            {
                                // Only ExDrv_Norton goes to the front here; every other item is
                                // appended.
                                lstUpdateItems.Insert(0, updateItemInfo);
                            }
                            else
                            {
                                lstUpdateItems.Add(updateItemInfo);
                            }
                            
                        }
                        
                        updateItemInfo = RAW_Table_Info.Get_Update_Special_List_By_Registry(item.DriverID, item, true);
                        if (updateItemInfo != null)
                        {
                            updateItemInfo.ItemType = UpdateType.GameWin;

                            if (item.DriverID == (int)MB_Update_Lib.ExceptionDriverID.ExDrv_Norton)
                            {
                                noUpdateItems.Insert(0, updateItemInfo);
                            }
                            else
                            {
                                noUpdateItems.Add(updateItemInfo);
                            }
                        }
                    }

                }
            }
        }
        #region Button_Click

        /// <summary>
        /// Button click for debug logs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The button's Uid selects the action. A non-numeric Uid is ignored and only 0 is
            // handled, which sends the same Query request SyncUI gets from the host, so the result
            // again arrives through UI_Event.
            Int32 nIndex = 0;
            if (int.TryParse(((Button)sender).Uid, out nIndex) == false) { }
            else
            {
                switch (nIndex)
                {
                    case 0://call to Query
                        {
                            UI_Ini_Device_Args_Class DevInfo = new UI_Ini_Device_Args_Class();
                            DevInfo.FunctionPage = Capability_Keys.Cap_Update;
                            DevInfo.Ext_Desp = new Dictionary<string, string>();
                            DevInfo.Ext_Desp.Add("Cap_Update", "Query");
                            SyncUI(DevInfo);
                            break;
                        }
                }
            }
        }

        #endregion

        



        //Override the AMD RAID driver versions on the X570 platform
        private void SetAmdRaidDriverVerByPlatform(List<string[]> tempDriverTableRAW)
        {
            // Applies only on AMD_X570. For each DriverTable row after the first whose Num column
            // parses as 0x281 (641), 0x2A0 (672) or 0x243 (579), Current_Ver is overwritten with
            // the fixed version string. The rows are changed in place, so
            // RAW_Table_Info.DriverTable_RAW itself is altered before Get_Update_ListS compares
            // against it.
            if (m_MbPlatformID == RgbCommon.MBIdentify.AMD_X570)
            {
                if (tempDriverTableRAW == null || tempDriverTableRAW.Count == 0)
                {
                    return;
                }
                string driverVer = "9.3.0.296";

                List<int> driverIDsToUpdate = new List<int> { 0x281,0x2A0,0x243 };
                try
                {
                    // Starting at index 1 means the first row is never parsed or changed.
                    for (int i = 1; i < tempDriverTableRAW.Count; i++)
                    {
                        int driverID;
                        if (int.TryParse(tempDriverTableRAW[i][(int)MB_Update_Lib.DriverTable_Index_num.Num], out driverID) && driverIDsToUpdate.Contains(driverID))
                        {
                            tempDriverTableRAW[i][(int)MB_Update_Lib.DriverTable_Index_num.Current_Ver] = driverVer;
                            GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("SetAmdRaidDriverVerByPlatform", "Num:" + driverID.ToString() + " Ver changed to "+ driverVer);
                        }

                    }
                }
                catch (Exception er)
                {
                    // A row too short for either column throws here and stops the loop; changes
                    // already made to earlier rows are kept.
                    GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("SetAmdRaidDriverVerByPlatform Exception:", er.Message);
                }
            }
        }


        #region Not Use, Just for API complete
        /// <summary>
        /// No-op: culture changes are ignored.
        /// </summary>
        public void UICulture(string CurrentUICulture)
        {
        }

        /// <summary>
        /// No-op: window messages are ignored.
        /// </summary>
        public void Message_handler(int message, IntPtr wParam, IntPtr lParam)
        {
        }

        #endregion
    }
}
