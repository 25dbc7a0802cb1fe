using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Norrano.DeviceDriver
{
    public enum PackageTypes
    {
        Exe,
        Registry,
        Hotfix
    }

    /// <summary>
    /// One row of Package*.csv: which registry value holds the installed version of a driver / app.
    /// </summary>
    public class PackageInfo
    {
        public int DriverID { get; set; }
        public string DisplayName { get; set; }
        public PackageTypes PackageType { get; set; }
        public RegistryView RegistryKeyView { get; set; }
        public string RegistryKeyPath { get; set; }
        public string RegistryKeyName { get; set; }

        /// <summary>
        /// Installed version read from HKLM (or HKCU when the path starts with HKEY_CURRENT_USER);
        /// empty when the key or value is absent.
        /// </summary>
        public string Get_Installed_Version()
        {
            try
            {
                if (string.IsNullOrEmpty(RegistryKeyPath)) return string.Empty;
                RegistryHive hive = RegistryHive.LocalMachine;
                string path = RegistryKeyPath;
                int n = path.IndexOf('\\');
                if (path.StartsWith("HKEY_", StringComparison.OrdinalIgnoreCase) || path.StartsWith("HK", StringComparison.OrdinalIgnoreCase) && n > 0 && n <= 4)
                {
                    string root = path.Substring(0, n).ToUpper();
                    if (root == "HKEY_CURRENT_USER" || root == "HKCU") hive = RegistryHive.CurrentUser;
                    path = path.Substring(n + 1);
                }
                using (RegistryKey key = RegistryKey.OpenBaseKey(hive, RegistryKeyView).OpenSubKey(path))
                {
                    return key?.GetValue(RegistryKeyName)?.ToString() ?? string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Reads Package*.csv: a header line, then DriverID,DisplayName,PackageType,RegistryKeyView,RegistryKeyPath,RegistryKeyName.
    /// A missing file adds nothing.
    /// </summary>
    public class PackageInfoAssistant
    {
        public string FilePath { get; set; }

        public void Read(ref List<PackageInfo> packageInfos)
        {
            if (!File.Exists(FilePath)) return;
            string[] lines = File.ReadAllLines(FilePath);
            for (int i = 1; i < lines.Length; i++)
            {
                string[] c = lines[i].Split(',');
                int id;
                if (c.Length < 6 || !int.TryParse(c[0], out id)) continue;
                PackageTypes type;
                RegistryView view;
                Enum.TryParse(c[2], true, out type);
                Enum.TryParse(c[3], true, out view);
                packageInfos.Add(new PackageInfo { DriverID = id, DisplayName = c[1], PackageType = type, RegistryKeyView = view, RegistryKeyPath = c[4], RegistryKeyName = c[5] });
            }
        }
    }
}
