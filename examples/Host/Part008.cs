// Part 008/006: MB_Update_Lib jobs. UpdateServerStandIn (below) stands in for the vendor download
// server: a loopback HttpListener serving GET/HEAD of files under a folder (stubs/UpdateServer/www).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LorroRen;
using MB_Update_Lib;
using Microsoft.Win32;

namespace Host
{
    public sealed class UpdateServerStandIn : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly string m_Root;
        public readonly string Url;

        public UpdateServerStandIn(string Root)
        {
            m_Root = Path.GetFullPath(Root);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            m_Listener.Prefixes.Add(Url);
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_Listener.GetContext(); } catch (Exception) { return; }
                string file = Path.GetFullPath(Path.Combine(m_Root, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/')));
                if (!file.StartsWith(m_Root) || !File.Exists(file)) { ctx.Response.StatusCode = 404; ctx.Response.Close(); continue; }
                byte[] data = File.ReadAllBytes(file);
                ctx.Response.ContentLength64 = data.Length;
                if (ctx.Request.HttpMethod != "HEAD") ctx.Response.OutputStream.Write(data, 0, data.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>Points the code's tHttp setting (Control Center key) at this server.</summary>
        public void Set_tHttp()
        {
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(@"SOFTWARE\Norrano\Control Center"))
                key.SetValue("tHttp", Url + "FileList/Swhttp/LiveUpdate4/");
        }

        public void Dispose() { m_Listener.Close(); }
    }

    static partial class Program
    {
        static string WwwRoot(string[] a, int i) { return a.Length > i ? a[i] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../stubs/UpdateServer/www"); }

        static void Print_Items(string title, List<UpdateItemInfo> items)
        {
            Console.WriteLine(title + ": " + items.Count);
            foreach (UpdateItemInfo i in items) Console.WriteLine("  " + i.Name + " | " + i.Version + " -> " + i.NewVersion + " | " + i.Link + " " + i.FileSize);
        }

        static partial void Register008()
        {
            // mb-drvtable <csv>: Driver_Fun.Get_Driver_info rows.
            Commands["mb-drvtable"] = a => { foreach (string[] r in Driver_Fun.Get_Driver_info(a[0])) Console.WriteLine(r.Length + ": " + string.Join(" | ", r)); return 0; };
            // mb-pci [sysfs root]: the PCI device list.
            Commands["mb-pci"] = a =>
            {
                if (a.Length > 0) Search_MB_Device_Lib.Search_MB_Device_Class.Sysfs_Root = a[0];
                var s = Search_MB_Device_Lib.Search_MB_Device_Class.CreateInstance(true);
                s.Search_All_Devices();
                foreach (PCI_Device_Info d in s.Devices_List) Console.WriteLine(d.PCI_ver + " " + d.Source_ID + string.Format(" DevID=0x{0:X8} SubID=0x{1:X8}", d.DevID, d.SubID));
                return 0;
            };
            // mb-drivers [www] [sysfs root] [data folder]: driver data download from the stand-in server, then the update lists.
            Commands["mb-drivers"] = a =>
            {
                using (UpdateServerStandIn srv = new UpdateServerStandIn(WwwRoot(a, 0)))
                {
                    srv.Set_tHttp();
                    if (a.Length > 1) Search_MB_Device_Lib.Search_MB_Device_Class.Sysfs_Root = a[1];
                    Driver_RAW_Table_Class t = new Driver_RAW_Table_Class(true, a.Length > 2 ? a[2] : Path.Combine(Path.GetTempPath(), "mbupd_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar);
                    string ver = "";
                    Console.WriteLine("server " + srv.Url + " download: " + t.Get_Driver_Data_from_Http("22090101", ref ver) + " ver " + ver);
                    t.DriverDesp_RAW = Driver_Fun.Get_Driver_info(t.m_szDrvDataFolderPath + t.DrvDataBaseFiles[0]);
                    t.DriverTable_RAW = Driver_Fun.Get_Driver_info(t.m_szDrvDataFolderPath + t.DrvDataBaseFiles[1]);
                    t.IDtoDriver_RAW = Driver_Fun.Get_Driver_info(t.m_szDrvDataFolderPath + t.DrvDataBaseFiles[2]);
                    t.PCITable_RAW = Driver_Fun.Get_Driver_info(t.m_szDrvDataFolderPath + t.DrvDataBaseFiles[3]);
                    var pk = new List<Norrano.DeviceDriver.PackageInfo>();
                    new Norrano.DeviceDriver.PackageInfoAssistant { FilePath = t.m_szDrvDataFolderPath + "Package.csv" }.Read(ref pk);
                    var s = Search_MB_Device_Lib.Search_MB_Device_Class.CreateInstance(true);
                    s.Search_All_Devices();
                    List<UpdateItemInfo> upd = new List<UpdateItemInfo>(), no = new List<UpdateItemInfo>();
                    Console.WriteLine("Get_Update_ListS: " + t.Get_Update_ListS(s.Devices_List, pk, ref upd, ref no) + ", XTU support " + t.CheckXTUSupport());
                    Print_Items("Update_List", upd);
                    Print_Items("Update_List_UpToDate", no);
                }
                return 0;
            };
            // mb-bios <model> <part number> <bios version> [www]: BIOS lookup on the stand-in server.
            Commands["mb-bios"] = a =>
            {
                using (UpdateServerStandIn srv = new UpdateServerStandIn(WwwRoot(a, 3)))
                {
                    srv.Set_tHttp();
                    List<UpdateItemInfo> upd = new List<UpdateItemInfo>(), no = new List<UpdateItemInfo>();
                    Console.WriteLine("found: " + new Bios_Lib().Get_Bois_Update_ItemS_NewRule(a[0], a[1], a[2], ref upd, ref no, false));
                    Print_Items("Update_List", upd);
                    Print_Items("Update_List_UpToDate", no);
                }
                return 0;
            };
            // mb-fwtable: MSDM check over the ACPI firmware tables.
            Commands["mb-fwtable"] = a => { Console.WriteLine("MSDM: " + new SystemFwTable_Lib().CheckMSDMbySysFwTable()); return 0; };
            // mb-itefw [5701|5702] [fw code] [version]: plugs an emulated ITE 5701 or 5702 and reads the firmware info for every 5701/5702 driver ID.
            Commands["mb-itefw"] = a =>
            {
                if (a.Length > 0 && a[0] != "5701" && a[0] != "5702") { Console.WriteLine("usage: mb-itefw [5701|5702] [fw code] [version]"); return 1; }
                bool b5702 = a.Length > 0 && a[0] == "5702";
                McuFwUpdate.IteUsbBus.Plug(new McuFwUpdate.IteUsbDevice { Pid = (ushort)(b5702 ? 0x5702 : 0x5701), FwCode = a.Length > 1 ? a[1] : b5702 ? "0x0D000201" : "0x0E000301", BspVersion = a.Length > 2 ? a[2] : "1.0.2.3" });
                IteDevFw fw = new IteDevFw(true);
                foreach (ExceptionDriverID id in Enum.GetValues(typeof(ExceptionDriverID)))
                {
                    string code = fw.GetFwCodebyDriverId(id), ver = "";
                    if (code != "") Console.WriteLine(id + " " + code + " 5701:" + fw.GetDevIte5701FwUpdateInfo(code, ref ver) + " 5702:" + fw.GetDevIte5702FwUpdateInfo(code, ref ver) + " " + ver);
                }
                return 0;
            };
            // mb-ini <file> <section> <key> [value]: Tool_Fun ini helpers (writes when a value is given).
            Commands["mb-ini"] = a =>
            {
                if (a.Length > 3) Tool_Fun.WritePrivateProfileString(a[1], a[2], a[3], a[0]);
                StringBuilder sb = new StringBuilder(256);
                Tool_Fun.GetPrivateProfileString(a[1], a[2], "(none)", sb, sb.Capacity, a[0]);
                Console.WriteLine(a[2] + "=" + sb + " int=" + Tool_Fun.GetPrivateProfileInt(a[1], a[2], -1, a[0]) + " size=" + Tool_Fun.Get_Size_Str(a.Length > 4 ? int.Parse(a[4]) : 1500));
                return 0;
            };
        }
    }
}
