using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using LorroRen;
using RgbCommon;
using Norrano.DeviceDriver;

namespace MB_Update_Lib
{
    /// <summary>
    /// The driver data tables (DriverDesp, DriverTable, IDtoDriver, PCITable, ExtendedTable, OEM.ini)
    /// kept in m_szDrvDataFolderPath, their download from the update server, and the matching of
    /// PCI devices and packages against them.
    /// </summary>
    public class Driver_RAW_Table_Class
    {
        static Driver_RAW_Table_Class m_instance;
        static readonly string[] REG_PATHS = { @"SOFTWARE\Norrano\Control Center", @"SOFTWARE\PCWare", @"SOFTWARE\NORRANO\GiMATE" };

        public List<string[]> DriverDesp_RAW;
        public List<string[]> DriverTable_RAW;
        public List<string[]> IDtoDriver_RAW;
        public List<string[]> PCITable_RAW;
        public List<string> DrvDataBaseFiles = new List<string> { "DriverDesp.csv", "DriverTable.csv", "IDtoDriver.csv", "PCITable.csv" };
        public string m_szDrvDataFolderPath;
        bool m_bIsDisty;
        PLATFORM m_CpuVendor;
        MBIdentify m_MbPlatformID;

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern uint GetFirmwareEnvironmentVariable(string lpName, string lpGuid, ref AmdX3DTurbo2Data pBuffer, uint nSize);

        public Driver_RAW_Table_Class(bool isDistyVersion, string szDrvDataFolderPath = null)
        {
            m_bIsDisty = isDistyVersion;
            m_szDrvDataFolderPath = szDrvDataFolderPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DriverData") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(m_szDrvDataFolderPath);
        }

        public static Driver_RAW_Table_Class CreateInstance(bool isDistyVersion)
        {
            if (m_instance == null)
            {
                m_instance = new Driver_RAW_Table_Class(isDistyVersion);
            }
            return m_instance;
        }

        public void SetCpuVender(PLATFORM CpuVendor) { m_CpuVendor = CpuVendor; }
        public void SetMbPlatformID(MBIdentify MbPlatformID) { m_MbPlatformID = MbPlatformID; }

        /// <summary>
        /// The server address setting: when the host's tHttp registry value (under the Control Center,
        /// PCWare or GiMATE key) holds a URL, its scheme and host replace those of the fixed address.
        /// </summary>
        public static string Server_Url(string szFixedUrl)
        {
            try
            {
                foreach (string path in REG_PATHS)
                {
                    using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(path))
                    {
                        Uri uri;
                        if (Uri.TryCreate(key?.GetValue("tHttp")?.ToString(), UriKind.Absolute, out uri))
                        {
                            return uri.GetLeftPart(UriPartial.Authority) + new Uri(szFixedUrl).PathAndQuery;
                        }
                    }
                }
            }
            catch (Exception er)
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Server_Url", er.Message);
            }
            return szFixedUrl;
        }

        /// <summary>
        /// Token-wise version compare: digit runs numerically, other runs ignoring case; "." separates.
        /// An empty version is older than any other.
        /// </summary>
        public static int Compare_Ver(string a, string b)
        {
            MatchCollection x = Regex.Matches(a ?? "", @"\d+|[^\d.]+"), y = Regex.Matches(b ?? "", @"\d+|[^\d.]+");
            for (int i = 0; i < Math.Max(x.Count, y.Count); i++)
            {
                if (i >= x.Count) return -1;
                if (i >= y.Count) return 1;
                long p, q;
                int r = long.TryParse(x[i].Value, out p) && long.TryParse(y[i].Value, out q) ? p.CompareTo(q) : string.Compare(x[i].Value, y[i].Value, StringComparison.OrdinalIgnoreCase);
                if (r != 0) return Math.Sign(r);
            }
            return 0;
        }

        /// <summary>
        /// Downloads DrvData.ini from the driver server; when its [DrvData] Ver is newer than szVersion
        /// (or the tables are not yet local) every file of its Files list is fetched into the data folder.
        /// True with szNewVersion set only when all files arrived.
        /// </summary>
        public bool Get_Driver_Data_from_Http(string szVersion, ref string szNewVersion)
        {
            string szUrl = Server_Url(Tool_Fun.Web_Addr_SW);
            string szIni = Path.Combine(m_szDrvDataFolderPath, "DrvData.ini");
            Http_Network net = new Http_Network();
            if (net.DL_FILE_Direct(szUrl + "DrvData.ini", szIni) <= 0)
            {
                return false;
            }
            StringBuilder sb = new StringBuilder(1024);
            Tool_Fun.GetPrivateProfileString("DrvData", "Ver", "", sb, sb.Capacity, szIni);
            string szVer = sb.ToString();
            if (Compare_Ver(szVer, szVersion) <= 0 && File.Exists(Path.Combine(m_szDrvDataFolderPath, DrvDataBaseFiles[1])))
            {
                return false;
            }
            sb.Clear();
            Tool_Fun.GetPrivateProfileString("DrvData", "Files", string.Join(",", DrvDataBaseFiles), sb, sb.Capacity, szIni);
            foreach (string file in sb.ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (net.DL_FILE_Direct(szUrl + file.Trim(), Path.Combine(m_szDrvDataFolderPath, file.Trim())) < 0)
                {
                    GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_Driver_Data_from_Http failed:", file);
                    return false;
                }
            }
            szNewVersion = szVer;
            return true;
        }

        string[] Row(List<string[]> table, int num)
        {
            string s = num.ToString();
            return table?.Skip(1).FirstOrDefault(r => r.Length > 0 && r[0].Trim() == s);
        }

        string Col(string[] r, int i) { return r != null && r.Length > i ? r[i].Trim() : string.Empty; }

        UpdateItemInfo Make_Item(string[] drv, string szInstalled, string szName)
        {
            string[] desp = Row(DriverDesp_RAW, int.TryParse(Col(drv, (int)DriverTable_Index_num.Driver_Desp_Num), out int d) ? d : -1);
            string szNew = Col(drv, (int)DriverTable_Index_num.Current_Ver);
            return new UpdateItemInfo
            {
                Name = desp != null ? Col(desp, (int)DriverDesp_Index_enum.Driver_Desp) : szName,
                ItemType = UpdateType.Driver,
                Product = Category_ID_Enum.MB,
                Version = szInstalled,
                NewVersion = szNew,
                Link = Server_Url(Tool_Fun.Web_Addr_SW) + Col(drv, (int)DriverTable_Index_num.Driver_Path) + "/" + Col(drv, (int)DriverTable_Index_num.Driver_Exe_File),
                ItemDescription = new DetailInformation { Version = szNew, Category = UpdateType.Driver, ProductType = Category_ID_Enum.MB, Descriptions = Col(desp, (int)DriverDesp_Index_enum.Driver_Tip) },
                Status = new StatusInfo { StatusMsg = SetupStatus.Idle }
            };
        }

        /// <summary>
        /// PCI device (VendorDeviceID and, when given, SubSystemID found in its Source_ID) -> PCITable Num
        /// -> IDtoDriver rows marked "1" for this OS -> DriverTable row. Each driver appears once: in
        /// lstUpdateItems when the installed version (from its package's registry value) is older or
        /// absent, otherwise in noUpdateItems. False when the tables are not loaded.
        /// </summary>
        public bool Get_Update_ListS(List<PCI_Device_Info> HW_Devices, List<PackageInfo> packageInfos, ref List<UpdateItemInfo> lstUpdateItems, ref List<UpdateItemInfo> noUpdateItems)
        {
            if (DriverTable_RAW == null || PCITable_RAW == null || IDtoDriver_RAW == null || HW_Devices == null)
            {
                return false;
            }
            int osCol = (int)(Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Build < 22000 ? IDtoDriver_Index_enum.W1064 : IDtoDriver_Index_enum.Win1164);
            HashSet<string> done = new HashSet<string>();
            foreach (string[] pci in PCITable_RAW.Skip(1))
            {
                string ven = Col(pci, (int)PCITable_Index_enum.VendorDeviceID), sub = Col(pci, (int)PCITable_Index_enum.SubSystemID);
                if (ven == "" || !HW_Devices.Any(h => h.Source_ID != null && h.Source_ID.IndexOf(ven, StringComparison.OrdinalIgnoreCase) >= 0 && (sub == "" || h.Source_ID.IndexOf("SUBSYS_" + sub, StringComparison.OrdinalIgnoreCase) >= 0)))
                {
                    continue;
                }
                foreach (string[] id in IDtoDriver_RAW.Skip(1).Where(r => Col(r, (int)IDtoDriver_Index_enum.ID_num) == Col(pci, (int)PCITable_Index_enum.Num) && Col(r, osCol) == "1"))
                {
                    string szNum = Col(id, (int)IDtoDriver_Index_enum.Driver_Num);
                    string[] drv = int.TryParse(szNum, out int num) ? Row(DriverTable_RAW, num) : null;
                    if (drv == null || !done.Add(szNum)) continue;
                    PackageInfo pkg = packageInfos?.FirstOrDefault(p => p.DriverID == num);
                    string szInstalled = pkg?.Get_Installed_Version() ?? string.Empty;
                    UpdateItemInfo item = Make_Item(drv, szInstalled, pkg?.DisplayName);
                    if (szInstalled == "" || Compare_Ver(szInstalled, item.NewVersion) < 0) lstUpdateItems.Add(item);
                    else noUpdateItems.Add(item);
                }
            }
            return true;
        }

        /// <summary>
        /// The DriverTable entry of an exception app, judged by its package's registry version:
        /// with bUpToDate false it is returned when absent or older, with true when current; else null.
        /// </summary>
        public UpdateItemInfo Get_Update_Special_List_By_Registry(int DriverID, PackageInfo Package, bool bUpToDate)
        {
            string[] drv = Row(DriverTable_RAW, DriverID);
            if (drv == null) return null;
            string szInstalled = Package?.Get_Installed_Version() ?? string.Empty;
            UpdateItemInfo item = Make_Item(drv, szInstalled, Package?.DisplayName);
            bool bNeedUpdate = szInstalled == "" || Compare_Ver(szInstalled, item.NewVersion) < 0;
            return bNeedUpdate != bUpToDate ? item : null;
        }

        /// <summary>
        /// ExtendedTable.csv gives per-platform versions; the DriverTable row with the same Num takes
        /// the platform's column, or Default_Ver when that column is empty.
        /// </summary>
        public void ApplyExtendedTableVerByPlatform()
        {
            string szFile = Path.Combine(m_szDrvDataFolderPath, "ExtendedTable.csv");
            if (DriverTable_RAW == null || !File.Exists(szFile)) return;
            ExtendedTable_Index_enum col;
            switch (m_MbPlatformID)
            {
                case MBIdentify.AMD_X570: col = ExtendedTable_Index_enum.AMD_AM4; break;
                case MBIdentify.AMD_B650: case MBIdentify.AMD_X870: col = ExtendedTable_Index_enum.AMD_AM5; break;
                case MBIdentify.INTEL_Z790: case MBIdentify.INTEL_B760: case MBIdentify.INTEL_Z790_AORUS: case MBIdentify.INTEL_Z790_SERVER: col = ExtendedTable_Index_enum.Intel_700; break;
                case MBIdentify.INTEL_Z890: col = ExtendedTable_Index_enum.Intel_800; break;
                case MBIdentify.INTEL_Z990: col = ExtendedTable_Index_enum.Intel_900; break;
                default: col = ExtendedTable_Index_enum.Default_Ver; break;
            }
            foreach (string[] ext in Driver_Fun.Get_Driver_info(szFile).Skip(1))
            {
                string[] drv = int.TryParse(Col(ext, (int)ExtendedTable_Index_enum.Num), out int num) ? Row(DriverTable_RAW, num) : null;
                if (drv == null || drv.Length <= (int)DriverTable_Index_num.Current_Ver) continue;
                string szVer = Col(ext, (int)col);
                drv[(int)DriverTable_Index_num.Current_Ver] = szVer != "" ? szVer : Col(ext, (int)ExtendedTable_Index_enum.Default_Ver);
            }
        }

        bool Oem_Flag(string Key)
        {
            return Tool_Fun.GetPrivateProfileInt("Support", Key, 0, Path.Combine(m_szDrvDataFolderPath, "OEM.ini")) == 1;
        }

        public bool CheckXTUSupport() { return Oem_Flag("XTU"); }
        public bool CheckCFSupport() { return Oem_Flag("CrossFire"); }
        public bool CheckNortonOemSupport() { return Oem_Flag("NortonOem"); }
        public bool CheckIntelAiOcSupport() { return Oem_Flag("IntelAiOc"); }
        public bool CheckAmdAiOcSupport() { return Oem_Flag("AmdAiOc"); }
        public bool CheckAmdX3dSupport() { return Oem_Flag("AmdX3D"); }

        /// <summary>
        /// Reads the BIOS UEFI variable AmdX3DTurbo2 (vendor GUID from OEM.ini [Support] X3DGuid); true when its Mode is nonzero.
        /// </summary>
        public bool TryEnablePrivilegeAndCheckTurboModeVar()
        {
            try
            {
                StringBuilder sb = new StringBuilder(64);
                Tool_Fun.GetPrivateProfileString("Support", "X3DGuid", "", sb, sb.Capacity, Path.Combine(m_szDrvDataFolderPath, "OEM.ini"));
                AmdX3DTurbo2Data data = new AmdX3DTurbo2Data();
                return sb.Length > 0 && GetFirmwareEnvironmentVariable("AmdX3DTurbo2", sb.ToString(), ref data, 1) == 1 && data.Mode != 0;
            }
            catch (Exception er)
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("TryEnablePrivilegeAndCheckTurboModeVar", er.Message);
                return false;
            }
        }

        /// <summary>
        /// True when a Realtek (VEN_10EC) network device is present.
        /// </summary>
        public bool Check_RealtekLan_List(List<PCI_Device_Info> HW_Devices)
        {
            return HW_Devices != null && HW_Devices.Any(h => h.Source_ID != null && h.Source_ID.IndexOf("VEN_10EC", StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// SMBIOS system family (WMI Win32_ComputerSystem.SystemFamily); empty when not readable.
        /// </summary>
        public string GetSysFamily()
        {
            try
            {
                using (ManagementObjectSearcher s = new ManagementObjectSearcher("SELECT SystemFamily FROM Win32_ComputerSystem"))
                {
                    foreach (ManagementObject o in s.Get())
                    {
                        return Convert.ToString(o["SystemFamily"]) ?? string.Empty;
                    }
                }
            }
            catch (Exception er)
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("GetSysFamily", er.Message);
            }
            return string.Empty;
        }
    }
}
