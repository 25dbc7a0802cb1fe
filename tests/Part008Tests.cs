using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Host;
using LorroRen;
using MB_Update_Lib;
using Xunit;

namespace Tests
{
    public class Part008Tests
    {
        static string Dir()
        {
            string d = Path.Combine(Path.GetTempPath(), "p008_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(d);
            return d;
        }

        static string Www()
        {
            string w = Dir(), drv = Path.Combine(w, "FileList/Swhttp/DriverUpd/"), bios = Path.Combine(w, "FileList/BIOS/");
            Directory.CreateDirectory(drv); Directory.CreateDirectory(bios);
            File.WriteAllText(drv + "DrvData.ini", "[DrvData]\nVer=24120101\nFiles=DriverDesp.csv,DriverTable.csv,IDtoDriver.csv,PCITable.csv\n");
            File.WriteAllText(drv + "DriverDesp.csv", "Num,Driver_Desp,Driver_Tip\n1,LAN Driver,tip\n");
            File.WriteAllText(drv + "DriverTable.csv", "h\n101,LAN,1,LAN,lan.exe,0,99,1,1,0,0,0,0,29.1.0.5,0,0,0,0,0,0,0,1,1\n");
            File.WriteAllText(drv + "IDtoDriver.csv", "h\n1,10,101,1,0,0,0,0,0,0,0,0,0,0,0,1,1\n");
            File.WriteAllText(drv + "PCITable.csv", "h\nI219,VEN_8086&DEV_15BC,0,,LAN,10\n");
            File.WriteAllText(bios + "8AZ890T1.csv", "Version,File,Date,Description\nF9,a.zip,,\nF12,b.zip,,\nF10,c.zip,,\n");
            return w;
        }

        static Driver_RAW_Table_Class Load(UpdateServerStandIn srv, string folder, out bool got)
        {
            srv.Set_tHttp();
            Driver_RAW_Table_Class t = new Driver_RAW_Table_Class(true, folder);
            string ver = "";
            got = t.Get_Driver_Data_from_Http("22090101", ref ver);
            t.DriverDesp_RAW = Driver_Fun.Get_Driver_info(folder + "DriverDesp.csv");
            t.DriverTable_RAW = Driver_Fun.Get_Driver_info(folder + "DriverTable.csv");
            t.IDtoDriver_RAW = Driver_Fun.Get_Driver_info(folder + "IDtoDriver.csv");
            t.PCITable_RAW = Driver_Fun.Get_Driver_info(folder + "PCITable.csv");
            return t;
        }

        [Fact]
        public void DriverUpdateList_FromServerTables_AndPciScan()
        {
            string pci = Dir(), dev = Path.Combine(pci, "0000:00:1f.6");
            Directory.CreateDirectory(dev);
            File.WriteAllText(Path.Combine(dev, "vendor"), "0x8086\n");
            File.WriteAllText(Path.Combine(dev, "device"), "0x15bc\n");
            Search_MB_Device_Lib.Search_MB_Device_Class.Sysfs_Root = pci;
            var s = Search_MB_Device_Lib.Search_MB_Device_Class.CreateInstance(true);
            s.Search_All_Devices();
            using (var srv = new UpdateServerStandIn(Www()))
            {
                var t = Load(srv, Dir(), out bool got);
                Assert.True(got);
                List<UpdateItemInfo> upd = new List<UpdateItemInfo>(), no = new List<UpdateItemInfo>();
                var pk = new List<Norrano.DeviceDriver.PackageInfo>();
                Assert.True(t.Get_Update_ListS(s.Devices_List, pk, ref upd, ref no));
                Assert.Equal("LAN Driver", Assert.Single(upd).Name);
                Assert.Equal(srv.Url + "FileList/Swhttp/DriverUpd/LAN/lan.exe", upd[0].Link);
            }
        }

        [Fact]
        public void InstalledCurrentVersion_GoesToUpToDate_OlderToUpdate()
        {
            using (var srv = new UpdateServerStandIn(Www()))
            {
                var t = Load(srv, Dir(), out _);
                using (var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\P008Test")) k.SetValue("Version", "29.1.0.10");
                var pkg = new Norrano.DeviceDriver.PackageInfo { DriverID = 101, RegistryKeyPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\P008Test", RegistryKeyName = "Version" };
                Assert.Null(t.Get_Update_Special_List_By_Registry(101, pkg, false));
                Assert.NotNull(t.Get_Update_Special_List_By_Registry(101, pkg, true));
                using (var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\P008Test")) k.SetValue("Version", "29.1.0.4");
                Assert.NotNull(t.Get_Update_Special_List_By_Registry(101, pkg, false));
            }
        }

        [Fact]
        public void DriverData_NotNewer_OrMissingFile_ReportsNoDownload()
        {
            string www = Www();
            using (var srv = new UpdateServerStandIn(www))
            {
                string folder = Dir();
                Load(srv, folder, out _);
                string ver = "";
                Assert.False(new Driver_RAW_Table_Class(true, folder).Get_Driver_Data_from_Http("24120101", ref ver));
                File.Delete(Path.Combine(www, "FileList/Swhttp/DriverUpd/PCITable.csv"));
                Assert.False(new Driver_RAW_Table_Class(true, Dir()).Get_Driver_Data_from_Http("22090101", ref ver));
                Assert.Equal("", ver);
            }
        }

        [Fact]
        public void Bios_NewestListedVersion_ComparedNumerically()
        {
            using (var srv = new UpdateServerStandIn(Www()))
            {
                srv.Set_tHttp();
                List<UpdateItemInfo> upd = new List<UpdateItemInfo>(), no = new List<UpdateItemInfo>();
                Assert.True(new Bios_Lib().Get_Bois_Update_ItemS_NewRule("Z890 X", "8AZ890T1", "F9", ref upd, ref no, false));
                Assert.Equal("F12", Assert.Single(upd).NewVersion);
                upd.Clear();
                new Bios_Lib().Get_Bois_Update_ItemS_NewRule("Z890 X", "8AZ890T1", "F12", ref upd, ref no, false);
                Assert.Empty(upd);
                Assert.Single(no);
                Assert.False(new Bios_Lib().Get_Bois_Update_ItemS_NewRule("Z890 X", "NOPART", "F9", ref upd, ref no, false));
            }
        }

        // IteDevFw enumerates the bus once per process, so both controllers are plugged before the first one is made.
        static readonly Lazy<IteDevFw> m_Ite = new Lazy<IteDevFw>(() =>
        {
            McuFwUpdate.IteUsbBus.Plug(new McuFwUpdate.IteUsbDevice { Pid = 0x5701, FwCode = "0x0E000301", BspVersion = "1.2" });
            McuFwUpdate.IteUsbBus.Plug(new McuFwUpdate.IteUsbDevice { Pid = 0x5702, FwCode = "0x0D000201", BspVersion = "2.1" });
            return new IteDevFw(true);
        });

        [Fact]
        public void IteFw_OnlyMatchingCodeCounts()
        {
            IteDevFw fw = m_Ite.Value;
            string ver = "";
            Assert.False(fw.GetDevIte5701FwUpdateInfo(fw.GetFwCodebyDriverId(ExceptionDriverID.ExDrv_FW_Update_5701_1), ref ver));
            Assert.True(fw.GetDevIte5701FwUpdateInfo(fw.GetFwCodebyDriverId(ExceptionDriverID.ExDrv_FW_Update_5701_3), ref ver));
            Assert.Equal("1.2", ver);
        }

        [Fact]
        public void IteFw_5702_ReadThroughItsOwnPath()
        {
            IteDevFw fw = m_Ite.Value;
            string code = fw.GetFwCodebyDriverId(ExceptionDriverID.ExDrv_FW_Update_5702_4), ver = "";
            Assert.False(fw.GetDevIte5701FwUpdateInfo(code, ref ver));
            Assert.True(fw.GetDevIte5702FwUpdateInfo(code, ref ver));
            Assert.Equal("2.1", ver);
        }

        [Fact]
        public void IniHelpers_WriteThenRead_AndDriverInfoSplit()
        {
            string ini = Dir() + "OEM.ini";
            File.WriteAllText(ini, "[Support]\nXTU=0\n\n[Other]\nA=1\n");
            Tool_Fun.WritePrivateProfileString("Support", "XTU", "1", ini);
            StringBuilder sb = new StringBuilder(64);
            Tool_Fun.GetPrivateProfileString("Other", "A", "", sb, 64, ini);
            Assert.Equal("1", sb.ToString());
            Assert.Equal(1, Tool_Fun.GetPrivateProfileInt("Support", "XTU", 0, ini));
            Assert.Equal(7, Tool_Fun.GetPrivateProfileInt("Support", "None", 7, ini));
            File.WriteAllText(ini, "a,b\n\nc");
            List<string[]> rows = Driver_Fun.Get_Driver_info(ini);
            Assert.Equal(new[] { "" }, rows[1]);
            Assert.Equal("1024KB", Tool_Fun.Get_Size_Str(1048576));
        }
    }
}
