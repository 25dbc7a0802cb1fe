// Stand-in for the native Search_MB_Device library that walks the PCI bus on Windows and hands back
// a linked list of PCI_Device nodes. Here the bus is read from a Linux sysfs-style folder
// (default /sys/bus/pci/devices; tests point Sysfs_Root at a folder they fill): one sub-folder per
// function with the files vendor, device, subsystem_vendor, subsystem_device, revision.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MB_Update_Lib;

namespace Search_MB_Device_Lib
{
    public class Search_MB_Device_Class
    {
        public static string Sysfs_Root = "/sys/bus/pci/devices";
        static Search_MB_Device_Class m_instance;
        public List<PCI_Device_Info> Devices_List = new List<PCI_Device_Info>();

        public static Search_MB_Device_Class CreateInstance(bool bIsPciOnly)
        {
            if (m_instance == null)
            {
                m_instance = new Search_MB_Device_Class();
            }
            return m_instance;
        }

        public void Search_All_Devices()
        {
            Devices_List = new List<PCI_Device_Info>();
            if (!Directory.Exists(Sysfs_Root))
            {
                return;
            }
            foreach (string dir in Directory.GetDirectories(Sysfs_Root))
            {
                int ven = Hex(dir, "vendor"), dev = Hex(dir, "device"), sven = Hex(dir, "subsystem_vendor"), sdev = Hex(dir, "subsystem_device"), rev = Hex(dir, "revision");
                PCI_Device_Info info = new PCI_Device_Info();
                // Same packing as PCI config dword 0 / 0x2C: high word device, low word vendor.
                info.DevID = (dev << 16) | ven;
                info.SubID = (sdev << 16) | sven;
                info.RevID = rev;
                info.Source_ID = string.Format("PCI\\VEN_{0:X4}&DEV_{1:X4}&SUBSYS_{2:X4}{3:X4}&REV_{4:X2}", ven, dev, sdev, sven, rev);
                info.PCI_ver = Path.GetFileName(dir);
                Devices_List.Add(info);
            }
        }

        static int Hex(string dir, string name)
        {
            string f = Path.Combine(dir, name);
            if (!File.Exists(f)) return 0;
            string s = File.ReadAllText(f).Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) s = s.Substring(2);
            int v;
            return int.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v) ? v : 0;
        }
    }
}
