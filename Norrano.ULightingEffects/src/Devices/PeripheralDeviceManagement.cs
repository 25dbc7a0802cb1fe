/*
 * Keeps a static shared instance that probes for a lighting-capable memory module, disk, PCIe/misc
 * device, AverMedia device or generic Corsair device, then routes effect, brightness and off
 * commands to the vendor object it found. A probe method (the CreateInstance overloads,
 * RAM_LED_Object, RAM_MCU_LED_Object, Disk_LED_Object, Miscellaneous_LED_Object and the
 * single-vendor routes) resets the support flags, builds candidate vendor objects in a fixed
 * order, and on success records IsSupported, Type and the matching vendor field. The public
 * command methods branch first on Type, then on Manufacturer, Manufacturer4Disk, Manufacturer4Misc
 * or AverMediaDeviceType, and the per-device methods return 4317u or do nothing until a probe has
 * set IsSupported. Memory commands for every vendor except CorsairV2 run while holding the shared
 * SMBus mutex. Colour, pattern and brightness from earlier calls persist in mNewColor, newPattern
 * and brig_level, and later calls that leave a field at -1 reuse them.
 */
using Norrano.ULightingEffects;
using Norrano.ULightingEffects.Devices.AverMedia;
using Norrano.ULightingEffects.LED_V4;
using Norrano.ULightingEffects.Metadata.Disk;
using Norrano.ULightingEffects.Metadata.SPD;
using Norrano.ULightingEffects.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;

namespace Norrano.ULightingEffects.Devices
{
    /// <summary>
    /// Holds the probe results together with one field per vendor device object; only the object
    /// that matches the recorded vendor field receives commands.
    /// </summary>
    public class PeripheralDeviceManagement : IDisposable
    {
        /// <summary>
        /// Shared instance returned by both CreateInstance overloads; ReleaseInstance disposes it
        /// and sets it back to null, so the next CreateInstance builds a fresh one.
        /// </summary>
        private static PeripheralDeviceManagement m_instance;

        /// <summary>
        /// Starts in the unsupported state with brightness level 9, the level the IT8295, IT8232,
        /// CorsairV2 and Galax memory paths send until SetBrightness changes it. No device is
        /// probed here, so a probe method must run before any command can reach hardware.
        /// </summary>
        public PeripheralDeviceManagement()
        {
            IsSupported = false;
            szManufacturer = string.Empty;
            Manufacturer = UleMemDeviceVendor.Unknown;

            IsDisposed = false;
            LogFile.IntialFileName();
            brig_level = 9;

            MemENEDimmCount = 0;
            MemENELedCount = 0;
            corsairDCSObj = null;
        }

        /// <summary>
        /// Returns the shared instance and skips probing when an earlier probe left it supported
        /// with a known Manufacturer. Otherwise it runs the MCU memory detection with no module
        /// list, Mcu_IT7236, firmware 0 and board id A_X399, so a failed detection is retried on
        /// every call. When an instance already exists, only the log file name is re-initialised
        /// before this check.
        /// </summary>
        public static PeripheralDeviceManagement CreateInstance(
        string currentDirectoryPath)
        {
            int except = 0;

            #region "Preprocessing"

            if (m_instance == null)
                m_instance = new PeripheralDeviceManagement();
            else
                LogFile.IntialFileName();

            #endregion

            if (except == 0)
            {
                // Example: after a successful IT8232 match, IsSupported is true and Manufacturer
                // holds that object's vendor, so the instance returns at once; after a failed
                // detection IsSupported is false and detection runs again.
                if (m_instance.IsSupported && m_instance.Manufacturer != UleMemDeviceVendor.Unknown)
                    return m_instance;
                else
                    m_instance.RAM_MCU_LED_Object("", "", null, UleMcuTypes.Mcu_IT7236, 0, UleMBIdentifyNumber.A_X399, false);
            }
            return m_instance;
        }

        /// <summary>
        /// Probes only the route for targetDeviceVendor instead of the full memory detection;
        /// vendors without a route fall back to the single-argument overload. Exceptions from a
        /// probe are logged and swallowed, so callers must check IsSupported on the returned
        /// instance rather than expect a throw. The result is null only if the constructor threw on
        /// the first call.
        /// </summary>
        public static PeripheralDeviceManagement CreateInstance(
        UleMemDeviceVendor targetDeviceVendor,
        string currentDirectoryPath)
        {
            try
            {
                #region "Preprocessing"

                if (m_instance == null)
                    m_instance = new PeripheralDeviceManagement();

                #endregion

                // Each vendor route resets IsSupported to false before probing, so a failed route
                // leaves the instance unsupported even after an earlier success, while
                // Manufacturer and szManufacturer keep their old values.
                switch (targetDeviceVendor)
                {
                    case UleMemDeviceVendor.CorsairV2:
                        LogFile.wrLog("CreateInstance -  Corsair Object.", true);
                        m_instance.RAM_LED_CorsairObject_CDCS();
                        break;
                    case UleMemDeviceVendor.ENE:
                        LogFile.wrLog("CreateInstance -  ENE Object.", true);
                        m_instance.RAM_LED_EneSolutionObject();
                        break;
                    case UleMemDeviceVendor.Kingston:
                    case UleMemDeviceVendor.Kingston_D5:
                        LogFile.wrLog("CreateInstance -  Kingston Object.", true);
                        // When the SMBus helper library does not initialise, the Kingston route is
                        // skipped completely and the instance keeps whatever support state it
                        // already had.
                        if (InvkSMBCtrlHelper.Instance.LibInitial() == EccConstants.Err_Success)
                            m_instance.RAM_LED_KingstonObject();
                        break;
                    case UleMemDeviceVendor.NuvoTon:
                        LogFile.wrLog("CreateInstance -  NuvoTon Object.", true);
                        m_instance.RAM_LED_NuvotonSolutionObject();
                        break;
                    // This route and the Patriot_UH route below only read device objects left by
                    // an earlier memory detection on this same instance; see
                    // RetrievePatriotSolution.
                    case UleMemDeviceVendor.Patriot:
                        LogFile.wrLog("CreateInstance -  Patriot Object.", true);
                        m_instance.RAM_LED_PatriotSolutionObject();
                        break;
                    case UleMemDeviceVendor.Patriot_UH:
                        LogFile.wrLog("CreateInstance -  Patriot_UH Object.", true);
                        m_instance.RAM_LED_PatriotUHSolutionObject();
                        break;
                    case UleMemDeviceVendor.Sonix:
                        LogFile.wrLog("CreateInstance -  Sonix Object.", true);
                        m_instance.RAM_LED_SonixSolutionObject();
                        break;
                    // Unknown and any vendor without a case go through the full MCU memory
                    // detection of the other overload, which works on the same shared instance.
                    default:
                        CreateInstance(currentDirectoryPath);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogFile.wrLog(ex.ToString(), true);
            }

            return m_instance;
        }

        /// <summary>
        /// Releasing also frees the MemorySPDDumpFile singleton instead of keeping it for the next
        /// instance; with no instance present nothing is released.
        /// </summary>
        public static void ReleaseInstance()
        {
            if (m_instance != null)
            {
                m_instance.Dispose();
                m_instance = null;
                MemorySPDDumpFile.ReleaseInstance();
            }
        }

        /// <summary>
        /// Written only by the probe methods; the per-device command methods check it and return
        /// 4317u, or do nothing, while it is false.
        /// </summary>
        public bool IsSupported { get; private set; }
        /// <summary>
        /// Memory vendor chosen by the last successful probe; the memory command paths switch on it
        /// to pick the device object. The disk, misc and AverMedia probes also write it from their
        /// device objects.
        /// </summary>
        public UleMemDeviceVendor Manufacturer { get; set; }
        /// <summary>
        /// Disk vendor used by the SSDModuleM2 command paths; only Disk_LED_Object writes it.
        /// </summary>
        public UleDiskDeviceVendor Manufacturer4Disk { get; set; }
        /// <summary>
        /// Misc vendor used by the PCIeSSDModule command paths, which accept nine vendor values and
        /// route all of them to eneMiscellaneousObj.
        /// </summary>
        public UleMiscDeviceVendor Manufacturer4Misc { get; set; }
        /// <summary>
        /// Chooses between the add-on card object and the capture box object in the AverMedia
        /// command paths.
        /// </summary>
        public UleAverMediaDevice AverMediaDeviceType { get; set; }
        /// <summary>
        /// Manufacturer text from SPD data, from a device object or a fixed string, depending on
        /// which probe succeeded; the DDR4 chains clear it when every probe fails.
        /// </summary>
        public string szManufacturer { get; private set; }
        /// <summary>
        /// Set true by the disk, misc, AverMedia and named-vendor memory probes; the IT8295/IT8232
        /// matches and the Corsair, Kingston and ENE single-vendor routes reset it to false and
        /// never set it.
        /// </summary>
        public bool IsRealTimeControl { get; private set; }
        /// <summary>
        /// True when a DDR4 chain matched either the IT8295 object or the IT8232 object; both
        /// matches set this same flag.
        /// </summary>
        public bool bCtrl_By_IT8295 { get; private set; }
        /// <summary>
        /// Copied from the IT8295 or IT8232 object on a match; the probes that reset the other
        /// flags also reset this one to false first.
        /// </summary>
        public bool bWrongVColorModule { get; private set; }
        /// <summary>
        /// Device class of the last successful probe; every public command method branches on it
        /// first.
        /// </summary>
        public UleDeviceTypes Type { get; set; }
        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Probes the ENE miscellaneous device; on success it records the vendor, Vendor4Misc and
        /// Type from that object and copies its device list into ActiveDeviceArray. On failure
        /// IsSupported is false while the earlier Manufacturer, Type and ActiveDeviceArray values
        /// remain.
        /// </summary>
        public void Miscellaneous_LED_Object()
        {
            IsSupported = false;
            IsRealTimeControl = false;
            eneMiscellaneousObj = new ENE.MiscModule.EneMiscDevice();
            if (eneMiscellaneousObj.IsSupported)
            {
                IsSupported = true;
                IsRealTimeControl = true;
                Manufacturer = eneMiscellaneousObj.Vendor;
                Manufacturer4Misc = eneMiscellaneousObj.Vendor4Misc;
                Type = eneMiscellaneousObj.Type;
                ActiveDeviceArray = new ArrayList(eneMiscellaneousObj.DeviceList);

                LogFile.wrLog("PCIe_LED_Object is Supported.", true);
            }
            else
            {
                LogFile.wrLog("PCIe_LED_Object is NOT Support.", true);
            }
        }

        /// <summary>
        /// Runs the same probe and records the same fields as Miscellaneous_LED_Object.
        /// </summary>
        public void Miscellaneous_LED_ObjectEx()
        {
            IsSupported = false;
            IsRealTimeControl = false;
            eneMiscellaneousObj = new ENE.MiscModule.EneMiscDevice();
            if (eneMiscellaneousObj.IsSupported)
            {
                IsSupported = true;
                IsRealTimeControl = true;
                Manufacturer = eneMiscellaneousObj.Vendor;
                Manufacturer4Misc = eneMiscellaneousObj.Vendor4Misc;
                Type = eneMiscellaneousObj.Type;
                ActiveDeviceArray = new ArrayList(eneMiscellaneousObj.DeviceList);

                LogFile.wrLog("PCIe_LED_Object is Supported.", true);
            }
            else
            {
                LogFile.wrLog("PCIe_LED_Object is NOT Support.", true);
            }
        }

        /// <summary>
        /// Chooses a disk lighting object from the drives DiskDriveFinder reports for the ENE,
        /// Patriot and Phison MCU flags. ENE and Patriot drives are checked in a first pass before
        /// any Phison drive, whatever the list order, so a system with both kinds ends up
        /// controlled through EneDiskDevice.
        /// </summary>
        public void Disk_LED_Object(
            UleMcuTypes mon, 
            uint       uMcuOnMBFwVer, 
            UleMBIdentifyNumber mb_id, 
            bool _bIsSkx = false
            )
        {
            Boolean bFindMatched = false;
            IsSupported = false;
            IsRealTimeControl = false;
            // The combined flag value asks the finder for drives of all three MCU vendors in one
            // call.
            McuVendors targetVendor = McuVendors.ENE | McuVendors.Patriot | McuVendors.Phison;
            List<DiskDriveBriefInfo> listDiskDrive = new List<DiskDriveBriefInfo>();
            DiskDriveFinder.Instance.Find(targetVendor, ref listDiskDrive);
            // With no matching drive the method returns early with IsSupported false and every
            // vendor field unchanged.
            if (listDiskDrive.Count == 0)
            {
                LogFile.wrLog("Disk_LED_Object get support count is ZERO.", true);
                return;
            }
            foreach (var physicalDiskInfo in listDiskDrive)
            {
                if (physicalDiskInfo.MCUVendor == McuVendors.ENE
                    || physicalDiskInfo.MCUVendor == McuVendors.Patriot
                    )
                {
                    // EneDiskDevice takes no per-drive argument, so each ENE or Patriot entry
                    // repeats the same construction until one reports support; that first
                    // supported object ends the whole method.
                    eneDiskObj = new ENE.DiskModule.EneDiskDevice();
                    if (eneDiskObj.IsSupported)
                    {
                        IsSupported = true;
                        IsRealTimeControl = true;
                        Manufacturer = eneDiskObj.Vendor;
                        Manufacturer4Disk = eneDiskObj.Vendor4Disk;
                        Type = eneDiskObj.Type;
                        bFindMatched = true;
                        return;
                    }
                }
            }
            foreach (var physicalDiskInfo in listDiskDrive)
            {
                // bFindMatched stops the Phison pass after the first supported PhisonDiskDevice.
                // Example: drives [Phison A, Phison B] with A unsupported and B supported build
                // two objects, and phisonDiskObj ends on B.
                if (physicalDiskInfo.MCUVendor == McuVendors.Phison && bFindMatched == false)
                {
                    phisonDiskObj = new Phison.DiskModule.PhisonDiskDevice();
                    if (phisonDiskObj.IsSupported)
                    {
                        IsSupported = true;
                        IsRealTimeControl = true;
                        Manufacturer = phisonDiskObj.Vendor;
                        Manufacturer4Disk = phisonDiskObj.Vendor4Disk;
                        Type = phisonDiskObj.Type;
                        bFindMatched = true;
                    }
                }
            }

            if (bFindMatched == false)
            {
                LogFile.wrLog("Disk_LED_Object is NOT Support.", true);
            }
            return;
        }

        /// <summary>
        /// Full memory detection used by CreateInstance: it reads SPD data, collects per-module
        /// manufacturer and part numbers, requires one shared manufacturer, then branches on the
        /// DRAM generation parsed from the SPD type string. DDR4 runs the controller-first chain in
        /// RAM_MCU_LED_Object_DDR4; DDR5 runs RAM_MCU_LED_Object_DDR5 and needs a board id other
        /// than None.
        /// </summary>
        public void RAM_MCU_LED_Object(
            string cur_path, 
            string _spdXml, 
            List<UleRamModuleInformation> lstRamInfos,
            UleMcuTypes mon, 
            uint        uMcuOnMBFwVer,
            UleMBIdentifyNumber mb_id,
            bool _bIsSkx = false)
        {
            string memVendor = string.Empty;
            IsSupported = false;
            bCtrl_By_IT8295 = false;
            IsRealTimeControl = false;
            bWrongVColorModule = false;

            MemorySPDDumpFile memorySpdDumpInfos = null;

            #region "Check SPD XML file."

            // ChkSpdCondition fails only when reading the WMI memory type or creating the SPD dump
            // throws; the kind of dump it creates follows the WMI memory type.
            if (ChkSpdCondition(string.Empty, out memorySpdDumpInfos) == false)
            {
                LogFile.wrLog("Peripheral.ChkSpdCondition(), ChkSpdCondition is failed.", true);
                Thread.Sleep(1);
                return;
            }

            #endregion

            string _DramType = string.Empty;
            // GetMemoryType clears any list the caller passed in and refills it from SPD entries
            // that have a manufacturer, so caller-supplied module data never reaches the vendor
            // checks; it also takes the DRAM type from the first such entry.
            GetMemoryType(memorySpdDumpInfos, ref _DramType, ref lstRamInfos);
            if (lstRamInfos == null || lstRamInfos.Count == 0)
            {
                lstRamInfos = new List<UleRamModuleInformation>();
                // This second pass reads the same SPD data with the same null-manufacturer filter.
                GetMemorySpdInfo(memorySpdDumpInfos, ref lstRamInfos);
            }
            // An empty module list is only logged: SameManufacturerName then succeeds with an
            // empty vendor, and the empty DRAM type fails the split check below, so the method
            // returns unsupported.
            if (lstRamInfos.Count == 0)
            { 
                LogFile.wrLog("Peripheral lstRamInfos.count = " + lstRamInfos.Count.ToString(), true);
            }

            // Mixed vendors stop detection: modules X, X, Y make SameManufacturerName return false
            // and IsSupported stays false.
            if (SameManufacturerName(lstRamInfos, out memVendor) == false)
            {
                LogFile.wrLog("Peripheral.SameManufacturerName(), not all module are the same Manufacturer.", true);
                Thread.Sleep(1);
                return;
            }
            string strMsg = string.Format("szMemVendor = {0}, count = {1}", memVendor, lstRamInfos.Count);
            LogFile.wrLog("Message: " + strMsg, true);
            // The SPD type is expected as words separated by single spaces. Example: "DDR 4"
            // splits into ["DDR", "4"] and takes the DDR4 branch, while "DDR4" without a space
            // gives one element and returns unsupported. "IV" and "V" match because GetMemoryType
            // upper-cases the type.
            string[] strSplitDdr = _DramType.Split(' ');
            if (strSplitDdr.Length < 2)
            {
                return;
            }
            if ((strSplitDdr[1].Equals("IV")) || (strSplitDdr[1].Equals("4")))
            {
                IsSupported = RAM_MCU_LED_Object_DDR4(memorySpdDumpInfos, lstRamInfos, memVendor, mon, uMcuOnMBFwVer, mb_id, _bIsSkx);
            }
            else if ((strSplitDdr[1].Equals("V")) || (strSplitDdr[1].Equals("5")))
            {
                // With board id None the DDR5 chain is skipped and IsSupported keeps the false set
                // at entry.
                if (mb_id != UleMBIdentifyNumber.None)
                    IsSupported = RAM_MCU_LED_Object_DDR5(memorySpdDumpInfos, lstRamInfos, memVendor, mon, uMcuOnMBFwVer, mb_id, _bIsSkx);
            }
            else
            {
                IsSupported = false;
            }

            // On success Type is overwritten with MemoryModule, even when an IT8295 or IT8232
            // object set its own Type.
            if (IsSupported)
            {
                Type = UleDeviceTypes.MemoryModule;
            }
        }

        /// <summary>
        /// Variant of RAM_MCU_LED_Object that records _spdXml, falls back to the WMI memory type
        /// when SPD yields no DRAM type, and uses the RAM_LED_Object_DDR4/DDR5 chains, which try
        /// ENE before Patriot and have a DDR5 ENE fallback.
        /// </summary>
        public void RAM_LED_Object(
            string cur_path, 
            string _spdXml, 
            List<UleRamModuleInformation> lstRamInfos,
            UleMcuTypes        mon,
            uint        uMcuOnMBFwVer, 
            UleMBIdentifyNumber mb_id,
            bool     _bIsSkx = false)
        {
            string memVendor = string.Empty;
            IsSupported = false;
            bCtrl_By_IT8295 = false;
            IsRealTimeControl = false;
            bWrongVColorModule = false;
            spdXml = _spdXml;

            #region "Initial object - WmiPhysicalMemory"
            // The WMI object is read only in the DRAM-type fallback below.
            WmiPhysicalMemory o_wmi = WmiPhysicalMemory.Instance;
            #endregion
            MemorySPDDumpFile memorySpdDumpInfos = null;

            #region "Check SPD XML file."

            if (ChkSpdCondition(_spdXml, out memorySpdDumpInfos) == false)
            {
                LogFile.wrLog("Peripheral.ChkSpdCondition(), ChkSpdCondition is failed.", true);
                Thread.Sleep(1);
                return;
            }

            #endregion

            string DramType = string.Empty;
            GetMemoryType(memorySpdDumpInfos, ref DramType, ref lstRamInfos);
            if (lstRamInfos == null || lstRamInfos.Count == 0)
            {
                lstRamInfos = new List<UleRamModuleInformation>();
                GetMemorySpdInfo(memorySpdDumpInfos, ref lstRamInfos);
            }
            if (lstRamInfos.Count == 0)
            {
                LogFile.wrLog("Peripheral lstRamInfos.count = " + lstRamInfos.Count.ToString(), true);
            }

            if (SameManufacturerName(lstRamInfos, out memVendor) == false)
            {
                LogFile.wrLog("Peripheral.SameManufacturerName(), not all module are the same Manufacturer.", true);
                Thread.Sleep(1);
                return;
            }
            // When SPD entries gave no type, the SMBIOS memory type from WMI is rewritten into the
            // same "DDR 4" or "DDR 5" form the split below expects; any other WMI type leaves the
            // string empty and the method returns unsupported.
            if (DramType.Length == 0)
            {
                if (o_wmi.MemoryType == SMBIOSMemoryTypes.DDR4)
                    DramType = "DDR 4";
                else if (o_wmi.MemoryType == SMBIOSMemoryTypes.DDR5)
                    DramType = "DDR 5";
            }
            string[] strSplitDdr = DramType.Split(' ');
            if (strSplitDdr.Length < 2)
            {
                return;
            }

            if ((strSplitDdr[1].Equals("IV")) || (strSplitDdr[1].Equals("4")))
            {
                IsSupported = RAM_LED_Object_DDR4(memorySpdDumpInfos, lstRamInfos, memVendor, mon, uMcuOnMBFwVer, mb_id, _bIsSkx);
            }
            else if ((strSplitDdr[1].Equals("V")) || (strSplitDdr[1].Equals("5")))
            {
                if (mb_id != UleMBIdentifyNumber.None)
                    IsSupported = RAM_LED_Object_DDR5(memorySpdDumpInfos, lstRamInfos, memVendor, mon, uMcuOnMBFwVer, mb_id, _bIsSkx);
            }
            else
            {
                IsSupported = false;
            }

            if (IsSupported)
            {
                Type = UleDeviceTypes.MemoryModule;
            }
        }

        /// <summary>
        /// Probes memory through the CorsairV4 provider: the host must report a major version of 4
        /// or more and at least one device before CorsairV4MemoryService is created. IsSupported
        /// becomes true as soon as both checks pass.
        /// </summary>
        public void RAM_LED_CorsairObject()
        {
            UleMemDeviceVendor deviceVendor = UleMemDeviceVendor.Unknown;
            int deviceCount = 0;
            LogFile.wrLog("Entry RAM Corsair Object process.", true);
            IsSupported = false;
            bCtrl_By_IT8295 = false;
            IsRealTimeControl = false;
            bWrongVColorModule = false;

            RetrieveCorsairDeviceCount(UleDeviceTypes.MemoryModule, out deviceVendor, out deviceCount);
            if (deviceVendor != UleMemDeviceVendor.CorsairV2)
            {
                LogFile.wrLog("End of Corsair Object process - That's NOT Support CorsairV2.", true);
                return;
            }
            if (deviceCount == 0)
            {
                LogFile.wrLog("End of Corsair Object process - Count is Zero.", true);
                return;
            }
            // The service object is created only after both checks pass, and Dispose later
            // disposes it when it implements IDisposable.
            corsairServiceObj = new CorsairV4.CorsairV4MemoryService();
            IsSupported = true;
            Manufacturer = UleMemDeviceVendor.CorsairV2;
            szManufacturer = "Corsair";
            Type = UleDeviceTypes.MemoryModule;

            LogFile.wrLog("End of Corsair Object process - Successed.", true);
        }

        /// <summary>
        /// Builds a CDCSMemoryDevice and accepts it only when it reports vendor CorsairV2 and
        /// IsSupported. The object stays in corsairDCSObj either way, and the CorsairV2 command
        /// paths call it whenever it is non-null.
        /// </summary>
        public void RAM_LED_CorsairObject_CDCS()
        {
            LogFile.wrLog("Entry RAM CorsairDCS Object process.", true);
            IsSupported = false;
            bCtrl_By_IT8295 = false;
            IsRealTimeControl = false;
            bWrongVColorModule = false;

            corsairDCSObj = new CorsairDCS.CDCSMemoryDevice();
            if (corsairDCSObj.Vendor != UleMemDeviceVendor.CorsairV2 || corsairDCSObj.IsSupported == false)
            {
                LogFile.wrLog("End of CorsairDCS Object process - That's NOT Support CorsairV2.", true);
                return;
            }

            IsSupported = corsairDCSObj.IsSupported;
            Manufacturer = UleMemDeviceVendor.CorsairV2;
            szManufacturer = "Corsair";
            Type = UleDeviceTypes.MemoryModule;

            LogFile.wrLog("End of CorsairDCS Object process - Successed.", true);
        }

        /// <summary>
        /// Accepts Kingston or Kingston_D5 from RetrieveKingstonSolution, which builds
        /// kingstonDeviceObj from the WMI memory type; the reported vendor becomes Manufacturer, so
        /// a DDR5 object is routed through the Kingston_D5 cases.
        /// </summary>
        public void RAM_LED_KingstonObject()
        {
            UleMemDeviceVendor deviceVendor = UleMemDeviceVendor.Unknown;

            LogFile.wrLog("Entry RAM Kingston Object process.", true);
            IsSupported = false;
            bCtrl_By_IT8295 = false;
            IsRealTimeControl = false;
            bWrongVColorModule = false;

            RetrieveKingstonSolution(out deviceVendor);
            if (deviceVendor == UleMemDeviceVendor.Kingston ||
                deviceVendor == UleMemDeviceVendor.Kingston_D5)
            {
                IsSupported = true;
                Manufacturer = deviceVendor;
                szManufacturer = "Kingston";
                Type = UleDeviceTypes.MemoryModule;
                LogFile.wrLog("RAM Kingston Object process - Successed.", true);
                return;
            }
            LogFile.wrLog("End of RAM Kingston process - That's NOT Support.", true);
        }

        /// <summary>
        /// Probes with a parameterless EneMemoryDevice through RetrieveEneSolution; that object
        /// stays in eneDeviceObj, which MemENEGetLedCapability and MemENESetLedEffect use
        /// afterwards. A failed probe writes no log line.
        /// </summary>
        public void RAM_LED_EneSolutionObject()
        {
            UleMemDeviceVendor deviceVendor = UleMemDeviceVendor.Unknown;
            string manufacturer = string.Empty;
            IsSupported = false;
            bCtrl_By_IT8295 = false;
            IsRealTimeControl = false;
            bWrongVColorModule = false;

            LogFile.wrLog("Entry MCU ENE process.", true);
            RetrieveEneSolution(UleDeviceTypes.MemoryModule, out deviceVendor, out manufacturer);
            // Only ENE and Seltevia_ENE are accepted. The manufacturer name comes from the device.
            if (deviceVendor == UleMemDeviceVendor.ENE || deviceVendor == UleMemDeviceVendor.Seltevia_ENE)
            {
                IsSupported = true;
                Manufacturer = deviceVendor;
                szManufacturer = manufacturer;
                Type = UleDeviceTypes.MemoryModule;
                LogFile.wrLog("MCU ENE Object process - Successed.", true);
            }
        }

        /// <summary>
        /// Builds nuvotonDeviceObj through RetrieveNuvotonSolution and keeps only vendor NuvoTon.
        /// Unlike the Corsair, Kingston and ENE routes, it does not reset bCtrl_By_IT8295,
        /// IsRealTimeControl or bWrongVColorModule, so those keep their previous values.
        /// </summary>
        public void RAM_LED_NuvotonSolutionObject()
        {
            UleMemDeviceVendor deviceVendor = UleMemDeviceVendor.Unknown;
            string manufacturer = string.Empty;
            IsSupported = false;

            LogFile.wrLog("Entry MCU Nuvoton process.", true);
            RetrieveNuvotonSolution(UleDeviceTypes.MemoryModule, out deviceVendor, out manufacturer);
            if (deviceVendor == UleMemDeviceVendor.NuvoTon)
            {
                IsSupported = true;
                Manufacturer = deviceVendor;
                szManufacturer = manufacturer;
                Type = UleDeviceTypes.MemoryModule;
                LogFile.wrLog("MCU Nuvoton Object process - Successed.", true);
                return;
            }
            LogFile.wrLog("End of MCU Nuvoton - That's NOT Support.", true);
        }

        /// <summary>
        /// Reports support only when an earlier memory detection on this instance left a supported
        /// patriotDeviceObj; the other flags are not reset, as in the Nuvoton route.
        /// </summary>
        public void RAM_LED_PatriotSolutionObject()
        {
            UleMemDeviceVendor deviceVendor = UleMemDeviceVendor.Unknown;
            string manufacturer = string.Empty;
            IsSupported = false;

            LogFile.wrLog("Entry MCU Patriot process.", true);
            RetrievePatriotSolution(UleDeviceTypes.MemoryModule, out deviceVendor, out manufacturer);
            if (deviceVendor == UleMemDeviceVendor.Patriot)
            {
                IsSupported = true;
                Manufacturer = deviceVendor;
                szManufacturer = manufacturer;
                Type = UleDeviceTypes.MemoryModule;
                LogFile.wrLog("MCU Patriot Object process - Successed.", true);
                return;
            }
            LogFile.wrLog("End of MCU Patriot - That's NOT Support.", true);
        }

        /// <summary>
        /// Depends on patriotUHDeviceObj, which only the DDR4 chains create, for a vendor text of
        /// "0", "UNKNOWN" or one containing 7FFF.
        /// </summary>
        public void RAM_LED_PatriotUHSolutionObject()
        {
            UleMemDeviceVendor deviceVendor = UleMemDeviceVendor.Unknown;
            string manufacturer = string.Empty;
            IsSupported = false;

            LogFile.wrLog("Entry MCU PatriotUH process.", true);
            RetrievePatriotUHSolution(UleDeviceTypes.MemoryModule, out deviceVendor, out manufacturer);
            if (deviceVendor == UleMemDeviceVendor.Patriot_UH)
            {
                IsSupported = true;
                Manufacturer = deviceVendor;
                szManufacturer = manufacturer;
                Type = UleDeviceTypes.MemoryModule;
                LogFile.wrLog("MCU PatriotUH Object process - Successed.", true);
                return;
            }
            LogFile.wrLog("End of MCU PatriotUH - That's NOT Support.", true);
        }

        /// <summary>
        /// Builds a fresh sonixDeviceObj on every call; SetBrightness and the memory effect paths
        /// use it once Manufacturer is Sonix.
        /// </summary>
        public void RAM_LED_SonixSolutionObject()
        {
            UleMemDeviceVendor deviceVendor = UleMemDeviceVendor.Unknown;
            string manufacturer = string.Empty;
            IsSupported = false;

            LogFile.wrLog("Entry MCU Sonix process.", true);
            RetrieveSonixSolution(UleDeviceTypes.MemoryModule, out deviceVendor, out manufacturer);
            if (deviceVendor == UleMemDeviceVendor.Sonix)
            {
                IsSupported = true;
                Manufacturer = deviceVendor;
                szManufacturer = manufacturer;
                Type = UleDeviceTypes.MemoryModule;
                LogFile.wrLog("MCU Sonix Object process - Successed.", true);
                return;
            }
            LogFile.wrLog("End of MCU Sonix - That's NOT Support.", true);
        }

        /// <summary>
        /// Probes non-memory Corsair devices over the device group set up in
        /// RetrieveCorsairDeviceCount. Type becomes CorsairGenericDeviceUsed, which among the
        /// public commands only SetLEDEffect routes, to SetLEDEffectToCorsairDevice.
        /// </summary>
        public void GenericDevs_LED_CorsairObject()
        {
            UleMemDeviceVendor deviceVendor = UleMemDeviceVendor.Unknown;
            UleDeviceTypes deviceType = UleDeviceTypes.None;
            int deviceCount = 0;

            LogFile.wrLog("Entry CorsairGenericDeviceLEDObject process.", true);
            IsSupported = false;
            bCtrl_By_IT8295 = false;
            IsRealTimeControl = false;
            bWrongVColorModule = false;

            deviceType = UleDeviceTypes.CorsairGenericDeviceUsed;
            RetrieveCorsairDeviceCount(deviceType, out deviceVendor, out deviceCount);
            if (deviceVendor != UleMemDeviceVendor.CorsairV2)
            {
                return;
            }
            if (deviceCount == 0)
            {
                return;
            }
            // Support is decided by the generic service itself; when its IsSupported is false the
            // method ends unsupported with corsairServiceObj still assigned.
            corsairServiceObj = new CorsairV4.CorsairV4GenericService();
            if (corsairServiceObj.IsSupported)
            {
                IsSupported = true;
                Manufacturer = UleMemDeviceVendor.CorsairV2;
                szManufacturer = "Corsair";
                Type = deviceType;
            }
            LogFile.wrLog("End CorsairGenericDeviceLEDObject process.", true);

        }

        /// <summary>
        /// Builds the AverMedia add-on card object and, when it is supported, copies its vendor,
        /// Type and AvDeviceType; the AverMedia command paths switch on AvDeviceType.
        /// </summary>
        public void AverMedia_AddonCardObject() {
            IsSupported = false;
            IsRealTimeControl = false;

            amAddonCardObj = new AverMedia.AddonCard();
            if (amAddonCardObj.IsSupported)
            {
                IsSupported = amAddonCardObj.IsSupported;
                IsRealTimeControl = true;
                Manufacturer = amAddonCardObj.Vendor;
                Type = amAddonCardObj.Type;
                AverMediaDeviceType = amAddonCardObj.AvDeviceType;
                LogFile.wrLog("AverMedia AddonCard is Supported.", true);
            }
            else
            {
                LogFile.wrLog("AverMedia AddonCard is NOT Support.", true);
            }
        }

        /// <summary>
        /// Same steps for the capture box object; whichever AverMedia probe succeeded last decides
        /// AverMediaDeviceType.
        /// </summary>
        public void AverMedia_VideoCaptureBoxObject()
        {
            IsSupported = false;
            IsRealTimeControl = false;

            amVideoCaptureBoxObj = new AverMedia.VideoCaptureBox();
            if (amVideoCaptureBoxObj.IsSupported)
            {
                IsSupported = amVideoCaptureBoxObj.IsSupported;
                IsRealTimeControl = true;
                Manufacturer = amVideoCaptureBoxObj.Vendor;
                Type = amVideoCaptureBoxObj.Type;
                AverMediaDeviceType = amVideoCaptureBoxObj.AvDeviceType;
                LogFile.wrLog("AverMedia VideoCaptureBox is Supported.", true);
            }
            else
            {
                LogFile.wrLog("AverMedia VideoCaptureBox is NOT Support.", true);
            }
        }

        /// <summary>
        /// Routes a colour-component, speed and pattern command by Type; -1 in Red, Speed or
        /// Pattern marks a field the caller is not changing, and each per-device method decides
        /// what to send from that. A Type that matches no branch returns Err_Success with nothing
        /// sent.
        /// </summary>
        public uint SetLEDEffect(int Red, int Green, int Blue, int Speed, int Pattern, bool bSync = false)
        {
            uint status = EccConstants.Err_Success;
            if (Type == UleDeviceTypes.MemoryModule)
            {
                try
                {
                    if (Manufacturer == UleMemDeviceVendor.CorsairV2)
                    {
                        status = SetLEDEffectToMem(Red, Green, Blue, Speed, Pattern, bSync);
                    }
                    else
                    {
                        // Open runs on every command before the wait; if WaitSmBus(-1) returns
                        // false the effect is skipped and status stays Err_Success. ReleaseSmBus
                        // sits in finally, so a throw from the vendor object still releases the
                        // bus before the catch maps it to 4317u.
                        UleMutexAssistant.Open();
                        try
                        {
                        if (UleMutexAssistant.WaitSmBus(-1))
                        {
                            status = SetLEDEffectToMem(Red, Green, Blue, Speed, Pattern, bSync);
                        }
                        }
                        finally
                        {
                        UleMutexAssistant.ReleaseSmBus();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the mutex or the vendor object becomes 4317u and only its
                    // message is logged.
                    status = 4317u;
                    LogFile.wrLog("[SmbProtocol]: SwitchTo(), " + ex.Message, false);
                }
            }
            else if (Type == UleDeviceTypes.SSDModuleM2)
            {
                status = SetLEDEffectToDisk(Red, Green, Blue, Speed, Pattern, bSync);
            }
            else if (Type == UleDeviceTypes.PCIeSSDModule)
            {
                status = SetLEDEffectToPCIe(Red, Green, Blue, Speed, Pattern, bSync);
            }
            else if (Type == UleDeviceTypes.AverMedia)
            {
                status = SetLEDEffectToAver(Red, Green, Blue, Speed, Pattern, bSync);
            }
            else if (Type == UleDeviceTypes.CorsairGenericDeviceUsed)
            {
                status = SetLEDEffectToCorsairDevice(Red, Green, Blue, Speed, Pattern, bSync);
            } 
            return status;
        }

        /// <summary>
        /// Packed-colour form: Pattern, iColor, Speed and Brightness go to the vendor object
        /// without the -1 and remembered-colour handling of SetLEDEffect. CorsairGenericDeviceUsed
        /// has no branch here and returns Err_Success.
        /// </summary>
        public uint SetLEDEffect2(int Pattern, int iColor, int Speed, int Brightness, bool bSync, bool bApplyNow = true)
        {
            uint status = EccConstants.Err_Success;

            if (Type == UleDeviceTypes.MemoryModule)
            {
                try
                {
                    if (Manufacturer == UleMemDeviceVendor.CorsairV2)
                    {
                        status = SetLEDEffect2ToMem(Pattern, iColor, Speed, Brightness, bSync, bApplyNow);
                    }
                    else
                    {
                        UleMutexAssistant.Open();
                        try
                        {
                        if (UleMutexAssistant.WaitSmBus(-1))
                        {
                            status = SetLEDEffect2ToMem(Pattern, iColor, Speed, Brightness, bSync, bApplyNow);
                        }
                        }
                        finally
                        {
                        UleMutexAssistant.ReleaseSmBus();
                        }
                    }

                }
                catch (Exception ex)
                {
                    status = 4317u;
                    LogFile.wrLog("[SmbProtocol]: SwitchTo(), " + ex.Message, false);
                }

            }
            else if (Type == UleDeviceTypes.SSDModuleM2)
            {
                status = SetLEDEffect2ToDisk(Pattern, iColor, Speed, Brightness, bSync, bApplyNow);
            }
            else if (Type == UleDeviceTypes.PCIeSSDModule)
            {
                status = SetLEDEffect2ToPCIe(Pattern, iColor, Speed, Brightness, bSync, bApplyNow);
            }
            else if (Type == UleDeviceTypes.AverMedia)
            {
                status = SetLEDEffect2ToAver(Pattern, iColor, Speed, Brightness, bSync, bApplyNow);
            }
            return status;
        }

        /// <summary>
        /// Same routing and locking as SetLEDEffect2, but the per-device methods substitute fixed
        /// values for some vendors; see Software_ControlToMem.
        /// </summary>
        public uint Software_Control(int Pattern, int iColor, int Speed, int Brightness, bool bApplyNow = true)
        {
            uint status = EccConstants.Err_Success;

            if (Type == UleDeviceTypes.MemoryModule)
            {
                try
                {
                    if (Manufacturer == UleMemDeviceVendor.CorsairV2)
                    {
                        status = Software_ControlToMem(Pattern, iColor, Speed, Brightness, bApplyNow);
                    }
                    else
                    {
                        UleMutexAssistant.Open();
                        try
                        {
                        if (UleMutexAssistant.WaitSmBus(-1))
                        {
                            status = Software_ControlToMem(Pattern, iColor, Speed, Brightness, bApplyNow);
                        }
                        }
                        finally
                        {
                        UleMutexAssistant.ReleaseSmBus();
                        }
                    }
                }
                catch (Exception ex)
                {
                    status = 4317u;
                    LogFile.wrLog("[SmbProtocol]: SwitchTo(), " + ex.Message, false);
                }
            }
            else if (Type == UleDeviceTypes.SSDModuleM2)
            {
                status = Software_ControlToDisk(Pattern, iColor, Speed, Brightness, bApplyNow);
            }
            else if (Type == UleDeviceTypes.PCIeSSDModule)
            {
                status = Software_ControlToPCIe(Pattern, iColor, Speed, Brightness, bApplyNow);
            }
            else if (Type == UleDeviceTypes.AverMedia)
            {
                status = Software_ControlToAver(Pattern, iColor, Speed, Brightness, bApplyNow);
            }
            return status;
        }

        /// <summary>
        /// Turns LEDs off on the probed device, under the SMBus mutex for memory vendors other than
        /// CorsairV2; exceptions are only logged, and an unsupported instance or unmatched Type
        /// does nothing.
        /// </summary>
        public void TurnOffRamLed()
        {
            if (!IsSupported)
            {
                return;
            }

            if (Type == UleDeviceTypes.MemoryModule)
            {
                try
                {
                    if (Manufacturer == UleMemDeviceVendor.CorsairV2)
                    {
                        TurnOffRamLedToMem();
                    }
                    else
                    {
                        UleMutexAssistant.Open();
                        try
                        {
                        if (UleMutexAssistant.WaitSmBus(-1))
                        {
                            TurnOffRamLedToMem();
                        }
                        }
                        finally
                        {
                        UleMutexAssistant.ReleaseSmBus();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogFile.wrLog("[SmbProtocol]: SwitchTo(), " + ex.Message, false);
                }
            }
            else if (Type == UleDeviceTypes.SSDModuleM2)
            {
                TurnOffRamLedToDisk();
            }
            else if (Type == UleDeviceTypes.PCIeSSDModule)
            {
                TurnOffRamLedToPCIe();
            }
            else if (Type == UleDeviceTypes.AverMedia)
            {
                TurnOffRamLedToAver();
            }
        }

        /// <summary>
        /// Stores Level in brig_level before dispatching, so later IT8295, IT8232, CorsairV2 and
        /// Galax effect calls send the new level even when this call returns 4317u. Example:
        /// SetBrightness(5) on CorsairV2 memory returns 4317u, yet the next SetLEDEffect with a
        /// colour sends brightness 5. This call does not take the SMBus mutex.
        /// </summary>
        public uint SetBrightness(int Level)
        {
            uint status = EccConstants.Err_Success;

            if (!IsSupported)
            {
                status = 4317u;
                return status;
            }

            brig_level = Level;

            switch (Manufacturer)
            {
                case UleMemDeviceVendor.Kingston:
                case UleMemDeviceVendor.Kingston_D5:
                    // Kingston gets mode Unknown with -1 for colour and speed, the same
                    // placeholders SetLEDEffectToMem uses for fields it does not change; NuvoTon
                    // and Sonix get mode Still with the new level.
                    status = kingstonDeviceObj.SetLedEffect(UleLightingEffectModes.Unknown, -1, Level, -1);
                    break;
                case UleMemDeviceVendor.Use_IT8295:
                case UleMemDeviceVendor.Seltevia:
                    useIT8295DeviceObj.SetBrightness(Level);
                    break;
                case UleMemDeviceVendor.SelteviaV2:
                case UleMemDeviceVendor.Use_IT8232:
                case UleMemDeviceVendor.Seltevia_Mixed:
                    useIT8232DeviceObj.SetBrightness(Level);
                    break;
                case UleMemDeviceVendor.NuvoTon:
                    status = nuvotonDeviceObj.SetLedEffect(UleLightingEffectModes.Still, -1, Level, -1);
                    break;
                case UleMemDeviceVendor.Sonix:
                    status = sonixDeviceObj.SetLedEffect(UleLightingEffectModes.Still, -1, Level, -1);
                    break;
                // The Corsair case returns Err_Success without a device call; only the stored
                // level changes.
                case UleMemDeviceVendor.Corsair:
                    break;
                default:
                    status = 4317u;
                    break;

            }

            return status;
        }

        /// <summary>
        /// Forwards to the IT8295 or IT8232 object for those vendor families when the object
        /// exists; every other supported vendor returns Err_Success with no device call.
        /// </summary>
        public uint Apply()
        {
            uint status = EccConstants.Err_Success;

            if (!IsSupported)
            {
                status = 4317u;
                return status;
            }

            if (Manufacturer == UleMemDeviceVendor.Use_IT8295 || Manufacturer == UleMemDeviceVendor.Seltevia)
            {
                if (useIT8295DeviceObj != null)
                { 
                    useIT8295DeviceObj.Apply();
                }
            }

            if (Manufacturer == UleMemDeviceVendor.Use_IT8232 || Manufacturer == UleMemDeviceVendor.SelteviaV2 || Manufacturer == UleMemDeviceVendor.Seltevia_Mixed)
            {
                if (useIT8232DeviceObj != null)
                { 
                    useIT8232DeviceObj.Apply();
                }
            }

            return status;
        }

        /// <summary>
        /// Must run before MemENESetLedEffect, which checks the DIMM and LED counts cached here.
        /// Until then both counts are 0, so every dimmIdx is rejected. When there is no ENE memory
        /// object, it returns 4317u and leaves
        /// the refs untouched.
        /// </summary>
        public uint MemENEGetLedCapability(
            ref int dimmCount,
            ref int ledCount
            )
        {
            uint status = 4317u;

            if (eneDeviceObj != null)
            {
                eneDeviceObj.GetLedCapability(ref dimmCount, ref ledCount);
                MemENEDimmCount = dimmCount;
                MemENELedCount = ledCount;

                LogFile.wrLog("ENEGetLedCapability = " + dimmCount.ToString() + " , " + ledCount.ToString(), true);
                status = EccConstants.Err_Success;
            }
            return status;
        }

        /// <summary>
        /// Sets one DIMM's effect on the ENE memory object. A negative dimmIdx passes the bounds
        /// check. Flow, Breath and Still need exactly one colour per LED: with 8 LEDs reported, a
        /// 7-colour list returns 4317u. SetSynchronize is sent only for the last DIMM, so a full
        /// update that walks DIMMs in ascending order synchronizes once, at the end.
        /// </summary>
        public uint MemENESetLedEffect(
        int        Pattern,
        int        dimmIdx,
        List<Color> listColor,
        int        newBrightness, 
        int        newSpeed)
        {
            uint status = 4317u;

            UleLightingEffectModes effectMode = UleLightingEffectModes.Unknown;

            if (IsSupported == false || dimmIdx >= MemENEDimmCount)
            {
                return status;
            }

            // Cycle, Rainbow and the two SELTEVIA rainbow modes skip the colour count check.
            if (Pattern == (int)UleLightingEffectModes.Cycle)
            {
                effectMode = UleLightingEffectModes.Cycle;
            }
            else if (Pattern == (int)UleLightingEffectModes.Rainbow)
            {
                effectMode = UleLightingEffectModes.Rainbow;
            }
            else if (Pattern == (int)UleLightingEffectModes.SELTEVIA_Rainbow)
            {
                effectMode = UleLightingEffectModes.SELTEVIA_Rainbow;
            }
            else if (Pattern == (int)UleLightingEffectModes.SELTEVIA_Cold_Rainbow)
            {
                effectMode = UleLightingEffectModes.SELTEVIA_Cold_Rainbow;
            }
            else
            {
                // Any pattern not listed above is cast directly, including values outside the
                // enum.
                if (Pattern == (int)UleLightingEffectModes.Flow || Pattern == (int)UleLightingEffectModes.Breath || Pattern == (int)UleLightingEffectModes.Still)
                {
                    if (listColor.Count != MemENELedCount)
                    {                   
                        return status;
                    }
                }
                effectMode = (UleLightingEffectModes)Pattern;
            }

            if (eneDeviceObj != null)
            {
                eneDeviceObj.SetSingleLedEffect(effectMode, dimmIdx, listColor, newBrightness, newSpeed);
            }

            // Flow is absent from this list, so a Flow update never triggers SetSynchronize.
            // Example: with 4 DIMMs, Still on dimmIdx 3 synchronizes and Still on dimmIdx 2 does
            // not.
            if (effectMode == UleLightingEffectModes.Rainbow || 
                effectMode == UleLightingEffectModes.Breath   || 
                effectMode == UleLightingEffectModes.Cycle    ||
                effectMode == UleLightingEffectModes.Flash    ||
                effectMode == UleLightingEffectModes.Still    ||
                effectMode == UleLightingEffectModes.Unknown  ||
                effectMode == UleLightingEffectModes.SELTEVIA_Rainbow ||
                effectMode == UleLightingEffectModes.SELTEVIA_Cold_Rainbow)
            {
                if (dimmIdx == MemENEDimmCount - 1)
                { 
                    eneDeviceObj.SetSynchronize();
                }
            }
            // Err_Success is returned whenever the checks above passed, whether or not
            // eneDeviceObj existed.
            status = EccConstants.Err_Success;

            return status;
        }

        /// <summary>
        /// Sends an effect to one entry of the miscellaneous device list; deviceIdx is passed on
        /// without a bounds check here.
        /// </summary>
        public uint MiscENESingleDeviceLedEffect(
        int deviceIdx,
        int Pattern,
        int iColor,
        int Speed,
        int Brightness, 
        bool bSync,
        bool bApplyNow = true
        )
        {
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;
            if (IsSupported == false)
            {
                return 4317u;
            }

            mode = (UleLightingEffectModes)Pattern;
            // The callee takes brightness before speed, the reverse of this method's parameter
            // order.
            eneMiscellaneousObj.SetSingleDeviceLedEffect(deviceIdx, mode, iColor, Brightness, Speed);

            return EccConstants.Err_Success;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only corsairServiceObj is disposed, and only when it implements IDisposable. IsDisposed
        /// is set on the first call whatever bDisposing is, so repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            #region "Dispose Object"

            IDisposable gcObject = null;

            if (IsDisposed == false)
            {
                if (bDisposing)
                {
                    if (corsairServiceObj != null)
                    {
                        gcObject = corsairServiceObj as IDisposable;
                        if (gcObject != null)
                        {
                            gcObject.Dispose();
                        }
                    }
                }
                IsDisposed = true;
            }

            #endregion
        }

        /// <summary>
        /// Vendor device objects built by the probes. Several can be non-null at once because most
        /// probe chains leave failed candidates assigned; the vendor fields decide which object
        /// receives commands.
        /// </summary>
        private ENE.MemoryModule.EneMemoryDevice eneDeviceObj { get; set; }
        private Galax.MemoryModule.GalaxMemoryDevice galaxDeviceObj { get; set; }
        private Norrano.MemoryModule.UseIT8295.DDRUseIT8295 useIT8295DeviceObj { get; set; }
        private Norrano.MemoryModule.UseIT8232.DDRUseIT8232 useIT8232DeviceObj { get; set; }

        private ENE.DiskModule.EneDiskDevice eneDiskObj { get; set; }
        private Kingston.MemoryModule.KingstonMemoryDevice kingstonDeviceObj { get; set; }
        private NuvoTon.MemoryModule.NuvotonMemoryDevice nuvotonDeviceObj { get; set; }
        private CorsairDCS.CDCSMemoryDevice corsairDCSObj { get; set; }
        private Corsair.MemoryModule.CorsairMemoryDevice corsairDeviceObj { get; set; }
        private IUleDevice corsairServiceObj { get; set; }
        private Patriot.MemoryModule.PatriotMemoryDevice patriotDeviceObj { get; set; }
        private Sonix.MemoryModule.SonixMemoryDevice sonixDeviceObj { get; set; }
        private Apacer.MemoryModule.ApacerMemoryDevice apacerDeviceObj { get; set; }
        /// <summary>
        /// SPD path last given to RAM_LED_Object.
        /// </summary>
        private string spdXml { get; set; }

        private Phison.DiskModule.PhisonDiskDevice phisonDiskObj { get; set; }
        private int MemENEDimmCount { get; set; }
        private int MemENELedCount { get; set; }

        private ENE.MiscModule.EneMiscDevice eneMiscellaneousObj { get; set; }
        private Patriot.MemoryUHModule.PatriotMemoryDeviceUH patriotUHDeviceObj { get; set; }

        private AverMedia.AddonCard amAddonCardObj { get; set; }
        private AverMedia.VideoCaptureBox amVideoCaptureBoxObj { get; set; }

        /// <summary>
        /// Last packed colour from a call with Red not -1 and a pattern other than Rainbow; the
        /// ENE, Galax, disk and PCIe paths resend it when a call changes only the pattern, and a
        /// Rainbow call with a colour does not overwrite it.
        /// </summary>
        private int mNewColor { get; set; }
        /// <summary>
        /// Brightness stored by SetBrightness, 9 from construction; sent by the IT8295, IT8232,
        /// CorsairV2 and Galax memory paths and by the generic Corsair path.
        /// </summary>
        private int brig_level { get; set; }
        /// <summary>
        /// Last Pattern other than -1 seen by SetLEDEffectToMem or SetLEDEffectToCorsairDevice;
        /// both use it as the mode when a call passes -1, while the disk, PCIe and AverMedia paths
        /// cast Pattern directly. It starts at 0.
        /// </summary>
        private int newPattern { get; set; }
        /// <summary>
        /// Copy of the miscellaneous device list taken by Miscellaneous_LED_Object or its Ex form;
        /// null until one of them succeeds.
        /// </summary>
        public ArrayList ActiveDeviceArray;

        /// <summary>
        /// Read NCT5945 Locker return in Port 232.
        /// </summary>
        /// <param name="byteVal"></param>
        /// <returns></returns>
        private Boolean Read_NCT5945(ref Byte byteVal)
        {
            // On any status other than Err_Success, byteVal is overwritten with 99 and false is
            // returned, so the caller sees 99 rather than what the failed read left.
            uint lErrorCode = InvkSMBCtrl.SMB_ReceiveByte(232, 0, ref byteVal);

            if (lErrorCode == EccConstants.Err_Success)
            {
                return true;
            }
            else
            {
                byteVal = 99;
                return false;
            }
        }

        /// <summary>
        /// Check if all modules have the same Manufacturer name.
        /// </summary>
        /// <param name="lstRam"> Retrieve the Manufacturer name. </param>
        /// <returns> Boolean </returns>
        private Boolean SameManufacturerName(List<UleRamModuleInformation> lstRam, out String sMemVendor)
        {
            // Uses the first non-empty Manufacture as the reference and compares the rest
            // case-sensitively with String.Compare. Example: [X, X] returns true with X; [X, Y]
            // returns false with an empty vendor; an empty list returns true with an empty vendor.
            Boolean status = true;
            String sMemVendorTemp = String.Empty;

            foreach (var item in lstRam)
            {
                if (sMemVendorTemp == String.Empty)
                {
                    sMemVendorTemp = item.Manufacture;
                }
                else
                {
                    if (String.Compare(sMemVendorTemp, item.Manufacture) != 0)
                    {
                        status = false;
                        break;
                    }
                }
            }
            if (status)
            {
                sMemVendor = sMemVendorTemp;
            }
            else
            {
                sMemVendor = "";
            }
            return status;
        }

        /// <summary>
        /// Detect Memory Manufacturer. (ddr4)
        /// </summary>
        /// <param name="sMemVendor"></param>
        /// <param name="memVendor"> Return with UleMemDeviceVendor enum type. </param>
        private void DetectMemoryManufacturerV4(String sMemVendor, List<UleRamModuleInformation> lstRamInfos, out UleMemDeviceVendor memVendor)
        {
            // Matches the upper-cased, trimmed manufacturer text against fixed names. Only the
            // CORSAIR name consults part numbers, through IsCorsairRamV2; APACER TECHNOLOGY and
            // any unlisted name both give Unknown, which sends the DDR4 chains on to their ENE and
            // Patriot probes.
            String strComp = sMemVendor.ToUpper().Trim();

            #region "Detect the memory types"

            if (strComp.CompareTo("CORSAIR") == 0)
            {
                if (IsCorsairRamV2(lstRamInfos))
                {
                    memVendor = UleMemDeviceVendor.CorsairV2;
                }
                else
                {
                    memVendor = UleMemDeviceVendor.Corsair;
                }
            }
            else if (strComp.CompareTo("GALAXY MICROSYSTEMS") == 0 || strComp.CompareTo("HT MICRON") == 0)
            {
                memVendor = UleMemDeviceVendor.Galax;
            }
            else if (strComp.CompareTo("KINGSTON") == 0)
            {
                memVendor = UleMemDeviceVendor.Kingston;
            }
            else if (strComp.CompareTo("PATRIOT MEMORY (PDP SYSTEMS)") == 0)
            {
                memVendor = UleMemDeviceVendor.Patriot;
            }
            else if (strComp.CompareTo("APACER TECHNOLOGY") == 0)
            {
                memVendor = UleMemDeviceVendor.Unknown;
            }
            else
            {
                memVendor = UleMemDeviceVendor.Unknown;
            }

            #endregion 

            LogFile.wrLog("DetectMemoryManufacturer memVendor V4 = " + memVendor.ToString(), true);
        }

        private void DetectMemoryManufacturerV5(String sMemVendor, List<UleRamModuleInformation> lstRamInfos, out UleMemDeviceVendor memVendor)
        {
            // DDR5 naming: KINGSTON maps to Kingston_D5, and CORSAIR maps to CorsairV2 only when
            // the CorsairV4 host reports a major version of 4 or more, otherwise Unknown. No part
            // numbers are checked here, and nothing is logged.
            String strComp = sMemVendor.ToUpper().Trim();

            #region "Detect the memory types"

            if (strComp.CompareTo("KINGSTON") == 0)
            {
                memVendor = UleMemDeviceVendor.Kingston_D5;
                return;
            }
            else if (strComp.CompareTo("CORSAIR") == 0)
            {
                RetrieveCorsairLibVersion(out memVendor);
                return;
            }
            else
            {
                memVendor = UleMemDeviceVendor.Unknown;
            }

            #endregion 
        }

        private Boolean SetMemoryObject(UleMemDeviceVendor memVendor, MemorySPDDumpFile spdDumpInfos, UleMcuTypes mom, UleMBIdentifyNumber mb_id, uint uMcuOnMBFwVer, Boolean bIsSkx= false, Boolean bIsDdr5Flag = false)
        { 
            // Builds the device object for a detected vendor and returns that object's
            // IsSupported. Inputs differ by vendor: Corsair gets the SPD dump, MCU type, board id
            // and Skx flag; Kingston gets the MCU type, firmware version, Skx and DDR5 flags;
            // Galax and Patriot get only the SPD dump; CorsairV2 gets nothing. Any other vendor
            // returns false without building anything.
            Boolean status = false;
            LogFile.wrLog("SetMemoryObject =" + memVendor.ToString(), true);

            switch (memVendor)
            {
                case UleMemDeviceVendor.Corsair:
                    corsairDeviceObj = new Corsair.MemoryModule.CorsairMemoryDevice(spdDumpInfos, mom, mb_id, bIsSkx);
                    if (corsairDeviceObj.IsSupported)
                        status = true;
                    break;
                case UleMemDeviceVendor.CorsairV2:
                    corsairDCSObj = new CorsairDCS.CDCSMemoryDevice();
                    if (corsairDCSObj.IsSupported)
                        status = true;
                    break;
                case UleMemDeviceVendor.Galax:
                    galaxDeviceObj = new Galax.MemoryModule.GalaxMemoryDevice(spdDumpInfos);
                    if (galaxDeviceObj.IsSupported)
                        status = true;
                    break;
                case UleMemDeviceVendor.Kingston:
                case UleMemDeviceVendor.Kingston_D5:
                    kingstonDeviceObj = new Kingston.MemoryModule.KingstonMemoryDevice(spdDumpInfos, mom, uMcuOnMBFwVer, bIsSkx, bIsDdr5Flag);
                    if (kingstonDeviceObj.IsSupported)
                        status = true;
                    break;
                case UleMemDeviceVendor.Patriot:
                    patriotDeviceObj = new Patriot.MemoryModule.PatriotMemoryDevice(spdDumpInfos);
                    if (patriotDeviceObj.IsSupported)
                        status = true;
                    break;
                default:
                    break;
            }
            return status;
        }

        private Boolean RAM_LED_Object_DDR4(MemorySPDDumpFile spdInfoParser, List<UleRamModuleInformation> lstRamInfos, String szMemVendor, UleMcuTypes mom, uint uMcuOnMBFwVer, UleMBIdentifyNumber mb_id, Boolean _bIsSkx = false)
        {
            // DDR4 order for RAM_LED_Object: IT8295 controller, IT8232 controller, then, only with
            // a board id, Patriot_UH for unreadable vendor text, the named vendor from SPD, and
            // finally ENE and Patriot probes. The first match returns, so the controllers take
            // priority over vendor-specific objects. The controller matches set bCtrl_By_IT8295
            // but not IsRealTimeControl.
            Boolean status = false;
            UleMemDeviceVendor memVendor = UleMemDeviceVendor.Unknown;
            IsSupported = false;
            bCtrl_By_IT8295 = false;
            IsRealTimeControl = false;
            bWrongVColorModule = false;

            useIT8295DeviceObj = new Norrano.MemoryModule.UseIT8295.DDRUseIT8295(spdInfoParser, lstRamInfos, mom, uMcuOnMBFwVer, _bIsSkx);
            if (useIT8295DeviceObj.IsSupported)
            {
                bCtrl_By_IT8295 = true;
                Manufacturer = useIT8295DeviceObj.Vendor;
                szManufacturer = useIT8295DeviceObj.Manufacturer;
                bWrongVColorModule = useIT8295DeviceObj.bWrongVColorModule;
                Type = useIT8295DeviceObj.Type;
                status = true;
                return status;
            }

            useIT8232DeviceObj = new Norrano.MemoryModule.UseIT8232.DDRUseIT8232(spdInfoParser, lstRamInfos, mom, uMcuOnMBFwVer, _bIsSkx);
            if (useIT8232DeviceObj.IsSupported)
            {
                bCtrl_By_IT8295 = true;
                Manufacturer = useIT8232DeviceObj.Vendor;
                szManufacturer = useIT8232DeviceObj.Manufacturer;
                bWrongVColorModule = useIT8232DeviceObj.bWrongVColorModule;
                Type = useIT8232DeviceObj.Type;
                status = true;
                return status;
            }

            // Without a board id only the two controller probes above are attempted.
            if (mb_id == UleMBIdentifyNumber.None)
            {
                LogFile.wrLog("MB Identify Number = " + mb_id.ToString(), true);
                Thread.Sleep(1);
                return status;
            }

            // IndexOf ignores case and returns -1 when 7FFF is absent. A vendor text of "0",
            // "UNKNOWN" or one containing 7FFF is tried on the Patriot_UH object, which is built
            // from the module list rather than the SPD dump.
            int index = szMemVendor.IndexOf("7FFF", StringComparison.InvariantCultureIgnoreCase);
            string DbgMsg = string.Format("szMemVendor have 7FFF index value = {0}", index);
            LogFile.wrLog("Message:" + DbgMsg, true);

            if (String.Equals(szMemVendor, "0") || String.Equals(szMemVendor, "UNKNOWN") || index >= 0)
            {
                patriotUHDeviceObj = new Patriot.MemoryUHModule.PatriotMemoryDeviceUH(lstRamInfos);
                if (patriotUHDeviceObj.IsSupported)
                {
                    IsRealTimeControl = true;
                    Manufacturer = patriotUHDeviceObj.Vendor;
                    szManufacturer = patriotUHDeviceObj.Manufacturer;
                    Type = UleDeviceTypes.MemoryModule;

                    status = true; 

                    return status;
                }
            }

            DetectMemoryManufacturerV4(szMemVendor, lstRamInfos, out memVendor);

            // Once a named vendor is recognised, a failing SetMemoryObject ends detection with
            // false; the ENE and Patriot probes below run only for Unknown.
            if (memVendor != UleMemDeviceVendor.Unknown)
            {
                status = SetMemoryObject(memVendor, spdInfoParser, mom, mb_id, uMcuOnMBFwVer, _bIsSkx, false);
                if (status == true)
                {                    
                    IsRealTimeControl = true;
                    Manufacturer = memVendor;
                    szManufacturer = szMemVendor;
                    Type = UleDeviceTypes.MemoryModule;
                    LogFile.wrLog("DetectMemoryManufacturer memVendor = " + memVendor.ToString(), true);
                    Thread.Sleep(1);
                }
                return status;
            }

            // ENE is tried before Patriot here. A failed object is set back to null, and all
            // vendor fields are cleared when both fail.
            eneDeviceObj = new ENE.MemoryModule.EneMemoryDevice(spdInfoParser, false);
            if (eneDeviceObj.IsSupported)
            {
                status = true;
                IsRealTimeControl = true;
                Manufacturer = eneDeviceObj.Vendor;
                szManufacturer = eneDeviceObj.Manufacturer;
            }
            else
            {
                eneDeviceObj = null;
                patriotDeviceObj = new Patriot.MemoryModule.PatriotMemoryDevice(spdInfoParser);
                if (patriotDeviceObj.IsSupported)
                {
                    status = true;
                    IsRealTimeControl = true;
                    Manufacturer = patriotDeviceObj.Vendor;
                    szManufacturer = patriotDeviceObj.Manufacturer;
                }
                else
                {
                    patriotDeviceObj = null;
                    status = false;
                    IsRealTimeControl = false;
                    Manufacturer = UleMemDeviceVendor.Unknown;
                    szManufacturer = String.Empty;
                }
            }

            return status;
        }

        private Boolean RAM_LED_Object_DDR5(MemorySPDDumpFile spdInfoParser, List<UleRamModuleInformation> lstRamInfos, String szMemVendor, UleMcuTypes mom, uint uMcuOnMBFwVer, UleMBIdentifyNumber mb_id, Boolean _bIsSkx = false)
        {
            // DDR5 detection for RAM_LED_Object: a CORSAIR name that does not resolve to CorsairV2
            // returns false at once, whereas any other unrecognised name falls through to the ENE
            // probe. That probe passes true as the second constructor argument, where the DDR4
            // chains pass false.
            Boolean status = false;
            UleMemDeviceVendor memVendor = UleMemDeviceVendor.Unknown;

            // The name is compared ignoring case here, and DetectMemoryManufacturerV5 upper-cases
            // it, so both agree on mixed-case input.
            if (String.Compare(szMemVendor, "CORSAIR", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                DetectMemoryManufacturerV5(szMemVendor, lstRamInfos, out memVendor);
                if (memVendor == UleMemDeviceVendor.Unknown)
                    return status;
            }
            else
                DetectMemoryManufacturerV5(szMemVendor, lstRamInfos, out memVendor);

            if (memVendor != UleMemDeviceVendor.Unknown)
            {
                // A recognised vendor whose object is unsupported returns false without trying
                // ENE.
                status = SetMemoryObject(memVendor, spdInfoParser, mom, mb_id, uMcuOnMBFwVer, _bIsSkx, true);
                if (status == false)
                    return status;

                IsRealTimeControl = true;
                Manufacturer = memVendor;
                szManufacturer = szMemVendor;
                Type = UleDeviceTypes.MemoryModule;
                LogFile.wrLog("DetectMemoryManufacturer memVendor V5 = " + memVendor.ToString(), true);
                Thread.Sleep(1);
                return status;
            }

            if (status == false)
            {
                eneDeviceObj = new ENE.MemoryModule.EneMemoryDevice(spdInfoParser, true);
                if (eneDeviceObj.IsSupported)
                {
                    status = true;
                    IsRealTimeControl = true;
                    Manufacturer = eneDeviceObj.Vendor;
                    szManufacturer = eneDeviceObj.Manufacturer;
                }
                else
                {
                    eneDeviceObj = null;
                }
            }

            return status;
        }

        private Boolean RAM_MCU_LED_Object_DDR4(MemorySPDDumpFile spdInfoParser, List<UleRamModuleInformation> lstRamInfos, String szMemVendor, UleMcuTypes mom, uint uMcuOnMBFwVer, UleMBIdentifyNumber mb_id, Boolean _bIsSkx = false)
        {
            // DDR4 chain for RAM_MCU_LED_Object, identical to RAM_LED_Object_DDR4 up to the
            // named-vendor step. The fallback differs: Patriot is tried only for the vendor text
            // UNKNOWN, then ENE, and unsupported fallback objects stay assigned.
            Boolean status = false;
            UleMemDeviceVendor memVendor = UleMemDeviceVendor.Unknown;
            IsSupported = false;
            bCtrl_By_IT8295 = false;
            IsRealTimeControl = false;
            bWrongVColorModule = false;
            LogFile.wrLog("Entry MCU DDR4 IT8295 Process.", true);

            useIT8295DeviceObj = new Norrano.MemoryModule.UseIT8295.DDRUseIT8295(spdInfoParser, lstRamInfos, mom, uMcuOnMBFwVer, _bIsSkx);
            if (useIT8295DeviceObj.IsSupported)
            {
                bCtrl_By_IT8295 = true;
                Manufacturer = useIT8295DeviceObj.Vendor;
                szManufacturer = useIT8295DeviceObj.Manufacturer;
                bWrongVColorModule = useIT8295DeviceObj.bWrongVColorModule;
                Type = useIT8295DeviceObj.Type;
                status = true;
                return status;
            }

            LogFile.wrLog("Entry MCU DDR4 IT8232 Process.", true);
            useIT8232DeviceObj = new Norrano.MemoryModule.UseIT8232.DDRUseIT8232(spdInfoParser, lstRamInfos, mom, uMcuOnMBFwVer, _bIsSkx);
            if (useIT8232DeviceObj.IsSupported)
            {
                bCtrl_By_IT8295 = true;
                Manufacturer = useIT8232DeviceObj.Vendor;
                szManufacturer = useIT8232DeviceObj.Manufacturer;
                bWrongVColorModule = useIT8232DeviceObj.bWrongVColorModule;
                Type = useIT8232DeviceObj.Type;
                status = true;
                return status;
            }

            if (mb_id == UleMBIdentifyNumber.None)
            {
                LogFile.wrLog("MB Identify Number = " + mb_id.ToString(), true);
                Thread.Sleep(1);
                return status;
            }

            int index = szMemVendor.IndexOf("7FFF", StringComparison.InvariantCultureIgnoreCase);
            string DbgMsg = string.Format("szMemVendor have 7FFF index value = {0}", index);
            LogFile.wrLog("Message:" + DbgMsg, true);

            if (String.Equals(szMemVendor, "0") || String.Equals(szMemVendor, "UNKNOWN") || index >= 0)
            {
                LogFile.wrLog("Entry DDR4 PatriotUH Process.", true);
                patriotUHDeviceObj = new Patriot.MemoryUHModule.PatriotMemoryDeviceUH(lstRamInfos);
                if (patriotUHDeviceObj.IsSupported)
                {
                    IsRealTimeControl = true;
                    Manufacturer = patriotUHDeviceObj.Vendor;
                    szManufacturer = patriotUHDeviceObj.Manufacturer;
                    Type = UleDeviceTypes.MemoryModule;

                    status = true;

                    return status;
                }
            }

            DetectMemoryManufacturerV4(szMemVendor, lstRamInfos, out memVendor);

            if (memVendor != UleMemDeviceVendor.Unknown)
            {
                status = SetMemoryObject(memVendor, spdInfoParser, mom, mb_id, uMcuOnMBFwVer, _bIsSkx, false);
                if (status == true)
                {
                    IsRealTimeControl = true;
                    Manufacturer = memVendor;
                    szManufacturer = szMemVendor;
                    Type = UleDeviceTypes.MemoryModule;
                    LogFile.wrLog("SetMemoryObject memVendor = " + memVendor.ToString(), true);
                    Thread.Sleep(1);
                }
                return status;
            }

            // Exact, case-sensitive match; GetMemoryType upper-cases manufacturer text, so SPD
            // text "unknown" in any case reaches this branch.
            if (String.Equals(szMemVendor, "UNKNOWN"))
            {
                LogFile.wrLog("Entry DDR4 Patriot Process.", true);
                patriotDeviceObj = new Patriot.MemoryModule.PatriotMemoryDevice(spdInfoParser);
                if (patriotDeviceObj.IsSupported)
                {
                    IsRealTimeControl = true;
                    Manufacturer = patriotDeviceObj.Vendor;
                    szManufacturer = patriotDeviceObj.Manufacturer;
                    Type = UleDeviceTypes.MemoryModule;
                    status = true;
                    return status;
                }
            }
            if (status == false)
            {
                LogFile.wrLog("Entry EneMemoryDevice DDR4 Process.", true);
                eneDeviceObj = new ENE.MemoryModule.EneMemoryDevice(spdInfoParser, false);
                if (eneDeviceObj.IsSupported)
                {
                    IsRealTimeControl = true;
                    Manufacturer = eneDeviceObj.Vendor;
                    szManufacturer = eneDeviceObj.Manufacturer;
                    status = true;
                    return status;
                }
            }

            // Reached when every probe failed; the vendor fields end cleared rather than holding
            // an earlier probe's values.
            status = false;
            IsRealTimeControl = false;
            Manufacturer = UleMemDeviceVendor.Unknown;
            szManufacturer = String.Empty;
            LogFile.wrLog("End of DDR4 Process - Unknown manufacturer.", true);

            return status;
        }

        private Boolean RAM_MCU_LED_Object_DDR5(MemorySPDDumpFile spdInfoParser, List<UleRamModuleInformation> lstRamInfos, String szMemVendor, UleMcuTypes mom, uint uMcuOnMBFwVer, UleMBIdentifyNumber mb_id, Boolean _bIsSkx = false)
        {
            // DDR5 chain for RAM_MCU_LED_Object: only vendors named by DetectMemoryManufacturerV5
            // are handled, with no ENE fallback, so an unrecognised DDR5 vendor returns false.
            Boolean status = false;
            UleMemDeviceVendor memVendor = UleMemDeviceVendor.Unknown;

            if (String.Compare(szMemVendor, "CORSAIR", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                DetectMemoryManufacturerV5(szMemVendor, lstRamInfos, out memVendor);
                if (memVendor == UleMemDeviceVendor.Unknown)
                    return status;
            }
            else
                DetectMemoryManufacturerV5(szMemVendor, lstRamInfos, out memVendor);

            if (memVendor != UleMemDeviceVendor.Unknown)
            {
                status = SetMemoryObject(memVendor, spdInfoParser, mom, mb_id, uMcuOnMBFwVer, _bIsSkx, true);
                if (status == false)
                    return status;

                IsRealTimeControl = true;
                Manufacturer = memVendor;
                szManufacturer = szMemVendor;
                Type = UleDeviceTypes.MemoryModule;
                LogFile.wrLog("DetectMemoryManufacturer memVendor V5 = " + memVendor.ToString(), true);
                Thread.Sleep(1);
                return status;
            }

            return status;
        }

        private Boolean IsCorsairRamV2(List<UleRamModuleInformation> lstRamInfos)
        {
            // Decides per module from the first three characters of the lower-cased, trimmed part
            // number: cmw, cmt and cmh give true and cmr gives false. An empty part number or any
            // other prefix returns false at once; otherwise the last module decides, so [cmw…,
            // cmr…] gives false and [cmr…, cmw…] gives true. An empty list gives false, and a part
            // number shorter than three characters makes Substring throw.
            Boolean status = false;
            foreach (var item in lstRamInfos)
            {
                if (string.IsNullOrEmpty(item.PartNumber))
                {
                    return status;
                }

                String strPartNumberPrefix = item.PartNumber.ToLower().Trim().Substring(0, 3);
                if (strPartNumberPrefix == "cmr")
                {
                    status = false;
                }
                else if (strPartNumberPrefix == "cmw" || strPartNumberPrefix == "cmt" || strPartNumberPrefix == "cmh")
                {
                    status = true;
                }
                else
                {
                    return status;
                }
            }
            return status;
        }

        private void RetrieveCorsairLibVersion(out UleMemDeviceVendor pDeviceVendor)
        {
            // Initialises the CorsairV4 provider for all device types when it is not yet
            // initialised, then treats a host major version of 4 or more as CorsairV2; a major
            // version of 3 leaves Unknown. new Version throws on a null or malformed string, and
            // nothing here catches it.
            CorsairV4.CorsairV4DeviceProvider devPrvObj = null;

            pDeviceVendor = UleMemDeviceVendor.Unknown;
            devPrvObj = CorsairV4.CorsairV4DeviceProvider.Instance;
            if (devPrvObj.IsInitialized == false)
            {
                if (devPrvObj.Initialize(Devices.CorsairV4.Native.CorsairDeviceType.All, false) == false)
                {
                    LogFile.wrLog("RetrieveCorsairLibVersion Initialize false.", true);
                    return;
                }
            }
            if (new Version(devPrvObj.SessionDetails.ServerHostVersion).Major >= 4)
            {
                LogFile.wrLog("RetrieveCorsairLibVersion srvHostVer.Major >= 4.", true);
                pDeviceVendor = UleMemDeviceVendor.CorsairV2;
            }
        }

        private void RetrieveCorsairDeviceCount(UleDeviceTypes targetDeviceType, out UleMemDeviceVendor deviceVendor, out int deviceCount)
        {
            // Initialises the CorsairV4 provider for the requested device group on every call,
            // reports CorsairV2 when the host major version is 4 or more, and counts every device
            // the provider lists. The count is taken even when the version check fails, and both
            // callers check both outputs. Only MemoryModule and CorsairGenericDeviceUsed set up
            // the provider, and they are the only values callers in this class pass.
            CorsairV4.CorsairV4DeviceProvider pDeviceProvider = null;

            deviceVendor = UleMemDeviceVendor.Unknown;
            deviceCount = 0;
            if (targetDeviceType == UleDeviceTypes.None)
            {
                return;
            }

            if (targetDeviceType == UleDeviceTypes.MemoryModule)
            {
                Devices.CorsairV4.Native.CorsairDeviceType initDevType;
                initDevType = Devices.CorsairV4.Native.CorsairDeviceType.MemoryModule;
                if (CorsairV4.CorsairV4DeviceProvider.Instance.Initialize(initDevType, false) == false)
                {
                    LogFile.wrLog("RetrieveCorsairDeviceCount - InitializeSDK is failed.", true);
                    return;
                }
                pDeviceProvider = CorsairV4.CorsairV4DeviceProvider.Instance;
            }
            else if (targetDeviceType == UleDeviceTypes.CorsairGenericDeviceUsed)
            {
                Devices.CorsairV4.Native.CorsairDeviceType initDevType;
                // The nine non-memory device-type flags are combined into one mask, so a single
                // initialisation covers all of them.
                initDevType = Devices.CorsairV4.Native.CorsairDeviceType.Keyboard |
                              Devices.CorsairV4.Native.CorsairDeviceType.Mouse |
                              Devices.CorsairV4.Native.CorsairDeviceType.Mousemat |
                              Devices.CorsairV4.Native.CorsairDeviceType.Headset |
                              Devices.CorsairV4.Native.CorsairDeviceType.HeadsetStand |
                              Devices.CorsairV4.Native.CorsairDeviceType.FanLedController |
                              Devices.CorsairV4.Native.CorsairDeviceType.LedController |
                              Devices.CorsairV4.Native.CorsairDeviceType.Cooler |
                              Devices.CorsairV4.Native.CorsairDeviceType.Touchbar;
                if (CorsairV4.CorsairV4DeviceProvider.Instance.Initialize(initDevType, false) == false)
                {
                    LogFile.wrLog("RetrieveCorsairDeviceCount - InitializeSDK is failed.", true);
                    return;
                }
                pDeviceProvider = CorsairV4.CorsairV4DeviceProvider.Instance;

            }
            if (new Version(pDeviceProvider.SessionDetails.ServerHostVersion).Major >= 4)
            {
                LogFile.wrLog("RetrieveCorsairDeviceCount srvHostVer.Major >= 4.", true);
                deviceVendor = UleMemDeviceVendor.CorsairV2;
            }
            // The count covers every device listed by the provider after this initialisation.
            deviceCount = (from dev in pDeviceProvider.Devices select dev).Count();
        }

        private void RetrieveKingstonSolution(out UleMemDeviceVendor deviceVendor)
        {
            // Builds the SPD dump and the Kingston object from the WMI memory type; DDR5 sets the
            // object's DDR5 flag and any other type clears it. Mcu_IT7236, firmware 0 and Skx
            // false are fixed on this route.
            Boolean is_ddr5 = false;
            MemorySPDDumpFile spdDumpInfo = null;
            WmiPhysicalMemory o_wmi = WmiPhysicalMemory.Instance;

            deviceVendor = UleMemDeviceVendor.Unknown;
            spdDumpInfo = MemorySPDDumpFile.CreateInstance(o_wmi.MemoryType);
            if (o_wmi.MemoryType == SMBIOSMemoryTypes.DDR5)
                is_ddr5 = true;
            kingstonDeviceObj = new Kingston.MemoryModule.KingstonMemoryDevice(spdDumpInfo, UleMcuTypes.Mcu_IT7236, 0, false, is_ddr5);
            if (kingstonDeviceObj.IsSupported)
            {
                deviceVendor = kingstonDeviceObj.Vendor;
            }
        }

        private void RetrieveEneSolution(UleDeviceTypes targetDeviceType, out UleMemDeviceVendor deviceVendor, out String manufacturer)
        {
            deviceVendor = UleMemDeviceVendor.Unknown;
            manufacturer = String.Empty;

            if (targetDeviceType == UleDeviceTypes.None)
            {
                return;
            }

            // Accepts whatever vendor the ENE object reports. RAM_LED_EneSolutionObject keeps only
            // ENE and Seltevia_ENE.
            eneDeviceObj = new ENE.MemoryModule.EneMemoryDevice();

            if (eneDeviceObj.IsSupported)
            {
                deviceVendor = eneDeviceObj.Vendor;
                manufacturer = eneDeviceObj.Manufacturer;
            }
        }

        private void RetrieveNuvotonSolution(UleDeviceTypes targetDeviceType, out UleMemDeviceVendor deviceVendor, out String manufacturer)
        {
            // For targetDeviceType None the outputs stay Unknown and empty; otherwise a new
            // NuvotonMemoryDevice replaces nuvotonDeviceObj even when it is unsupported.
            deviceVendor = UleMemDeviceVendor.Unknown;
            manufacturer = String.Empty;

            if (targetDeviceType == UleDeviceTypes.None)
            {
                return;
            }

            nuvotonDeviceObj = new NuvoTon.MemoryModule.NuvotonMemoryDevice();
            if (nuvotonDeviceObj.IsSupported)
            {
                deviceVendor = nuvotonDeviceObj.Vendor;
                manufacturer = nuvotonDeviceObj.Manufacturer;
            }
        }

        /// <summary>
        /// 先檢查是否有初始化該裝置物件。
        /// </summary>
        /// <param name="targetDeviceType"></param>
        /// <param name="deviceVendor"></param>
        /// <param name="manufacturer"></param>
        private void RetrievePatriotSolution(UleDeviceTypes targetDeviceType, out UleMemDeviceVendor deviceVendor, out String manufacturer)
        {
            // Nothing is created here: patriotDeviceObj comes only from the DDR4 chains or
            // SetMemoryObject, so on an instance without prior memory detection the outputs stay
            // Unknown and empty.
            deviceVendor = UleMemDeviceVendor.Unknown;
            manufacturer = String.Empty;

            if (targetDeviceType == UleDeviceTypes.None)
            {
                return;
            }

            if (patriotDeviceObj != null && patriotDeviceObj.IsSupported)
            {
                deviceVendor = patriotDeviceObj.Vendor;
                manufacturer = patriotDeviceObj.Manufacturer;
            }
        }

        /// <summary>
        /// 先檢查是否有初始化該裝置物件。
        /// </summary>
        /// <param name="targetDeviceType"></param>
        /// <param name="deviceVendor"></param>
        /// <param name="manufacturer"></param>
        private void RetrievePatriotUHSolution(UleDeviceTypes targetDeviceType, out UleMemDeviceVendor deviceVendor, out String manufacturer)
        {
            // patriotUHDeviceObj exists only after a DDR4 chain reached its Patriot_UH step.
            deviceVendor = UleMemDeviceVendor.Unknown;
            manufacturer = String.Empty;

            if (targetDeviceType == UleDeviceTypes.None)
            {
                return;
            }

            if (patriotUHDeviceObj != null && patriotUHDeviceObj.IsSupported)
            {
                deviceVendor = patriotUHDeviceObj.Vendor;
                manufacturer = patriotUHDeviceObj.Manufacturer;
            }
        }

        private void RetrieveSonixSolution(UleDeviceTypes targetDeviceType, out UleMemDeviceVendor deviceVendor, out String manufacturer)
        {
            // As in the Nuvoton route, a new object replaces sonixDeviceObj even when it is
            // unsupported.
            deviceVendor = UleMemDeviceVendor.Unknown;
            manufacturer = String.Empty;

            if (targetDeviceType == UleDeviceTypes.None)
            {
                return;
            }

            sonixDeviceObj = new Sonix.MemoryModule.SonixMemoryDevice();
            if (sonixDeviceObj.IsSupported)
            {
                deviceVendor = sonixDeviceObj.Vendor;
                manufacturer = sonixDeviceObj.Manufacturer;
            }
        }

        private uint SetLEDEffectToCorsairDevice(int Red, int Green, int Blue, int Speed, int Pattern, bool bSync = false)
        {
            // Packs the components into an ARGB int with alpha forced to FF. Example: 255, 128, 0
            // gives 0xFFFF8000, which the cast turns into -32768; a Blue of -1 ORs the whole value
            // to -1. The service receives that colour even when Red is -1, together with
            // brig_level and the remembered pattern.
            uint status = EccConstants.Err_Success;
            int newColor = 0;
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                return 4317u;
            }

            newColor = (int)(0xFF000000 | Red << 16 | Green << 8 | Blue);

            // Pattern -1 keeps the previous newPattern, so a colour-only call reuses the last
            // effect.
            if (Pattern != -1)
            {
                newPattern = Pattern;
            }
            mode = (UleLightingEffectModes)newPattern;

            if (Red != -1 && Pattern != (int)UleLightingEffectModes.Rainbow)
            {                 
                mNewColor = newColor;
            }

            status = corsairServiceObj.SetLedEffect(mode, newColor, brig_level, Speed);
            return status;
        }

        /// <summary>
        /// Set effect LED pattern. (mem)
        /// </summary>
        /// <param name="Red"></param>
        /// <param name="Green"></param>
        /// <param name="Blue"></param>
        /// <param name="Speed"></param>
        /// <param name="Pattern"></param> <see cref="UleLightingEffectModes"/>
        private uint SetLEDEffectToMem(int Red, int Green, int Blue, int Speed, int Pattern, bool bSync = false)
        {
            // Memory dispatcher for the component form, where each vendor treats -1 differently.
            // Kingston sends one field per call in the order colour, pattern, speed; Corsair
            // colour or pattern; Apacer colour, speed or pattern; CorsairV2 acts only when a
            // colour is given; IT8295/IT8232, Patriot, Patriot_UH, NuvoTon and Sonix send every
            // field on each call; Galax always sends the remembered colour.
            int newColor = 0;
            uint status = EccConstants.Err_Success;
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            // Same packing as SetLEDEffectToCorsairDevice; with Blue at -1, as when all three
            // components are -1, the result is -1, which the ENE branch tests for.
            newColor = (int)(0xFF000000 | Red << 16 | Green << 8 | Blue);

            if (Pattern != -1)
            {
                newPattern = Pattern;
            }
            mode = (UleLightingEffectModes)newPattern;

            if (Red != -1 && Pattern != (int)UleLightingEffectModes.Rainbow)
            {
                mNewColor = newColor;
            }
            switch (Manufacturer)
            {
                case UleMemDeviceVendor.Kingston:
                case UleMemDeviceVendor.Kingston_D5:
                    // Only the first field that is not -1 is sent; Red 0 with Pattern Breath
                    // changes only the colour.
                    if (Red != -1)
                    {
                        status = kingstonDeviceObj.SetLedEffect(UleLightingEffectModes.Unknown, newColor, -1, -1);
                    }
                    else  if ((Pattern != -1))
                    {
                        status = kingstonDeviceObj.SetLedEffect(mode, -1, -1, -1);
                    }
                    else if (Speed != -1)
                    {
                        status = kingstonDeviceObj.SetLedEffect(UleLightingEffectModes.Unknown, -1, -1, Speed);
                    }
                    break;
                case UleMemDeviceVendor.Corsair:
                    if (Red != -1)
                    {
                        status = corsairDeviceObj.SetColor(Red, Green, Blue);
                    }
                    else if ((Pattern != -1))
                    {
                        status = corsairDeviceObj.SetPattern(Pattern);
                    }
                    break;
                // Both Corsair objects are called when present, and status ends as the CDCS result
                // when corsairDCSObj exists; calls with Red -1 send nothing.
                case UleMemDeviceVendor.CorsairV2:
                    if (Red != -1)
                    {
                        if (corsairServiceObj != null)
                            status = corsairServiceObj.SetLedEffect(mode, newColor, brig_level, Speed);
                        if (corsairDCSObj != null)
                            status = corsairDCSObj.SetLedEffect(mode, newColor, brig_level, Speed);
                    }
                    break;
                case UleMemDeviceVendor.Apacer:
                    if (Red != -1)
                    {
                        status = apacerDeviceObj.SetColor(Red, Green, Blue);
                    }
                    else if ((Speed != -1))
                    {
                        status = apacerDeviceObj.SetSpeed(Speed);
                    }
                    else if ((Pattern != -1))
                    {
                        status = apacerDeviceObj.SetPattern(Pattern);
                    }
                    break;
                case UleMemDeviceVendor.Use_IT8295:
                case UleMemDeviceVendor.Seltevia:
                    // The SetLedEffectEx result is not kept, so status stays Err_Success; the last
                    // argument, which SetLEDEffect2ToMem fills from bApplyNow, is fixed to true.
                    useIT8295DeviceObj.SetLedEffectEx(mode, newColor, brig_level, Speed, bSync, true);
                    break;
                case UleMemDeviceVendor.SelteviaV2:
                case UleMemDeviceVendor.Use_IT8232:
                case UleMemDeviceVendor.Seltevia_Mixed:
                    useIT8232DeviceObj.SetLedEffectEx(mode, newColor, brig_level, Speed, bSync, true);
                    break;
                case UleMemDeviceVendor.Patriot:
                    patriotDeviceObj.SetLedEffect(mode, newColor, 0, Speed);
                    break;
                case UleMemDeviceVendor.ENE:
                case UleMemDeviceVendor.Seltevia_ENE:
   
                    // ENE brightness is fixed at 50 and mode comes from the remembered pattern.
                    // Pattern -1 sends the new colour, or the remembered one when newColor is -1;
                    // a pattern with Red -1 resends the remembered colour; a call giving both
                    // pattern and colour sends no effect. Example: (255, 0, 0, -1, -1) then (-1,
                    // -1, -1, -1, Breath) sends Breath with 0xFFFF0000.
                    if (Pattern == -1)
                    {
                        if (newColor != -1)
                        {
                            eneDeviceObj.SetLedEffect(mode, newColor, 50, Speed);
                        }
                        else
                        {
                            eneDeviceObj.SetLedEffect(mode, mNewColor, 50, Speed);
                        }
                    }
                    else
                    {
                        if (Red == -1)
                        {
                            eneDeviceObj.SetLedEffect(mode, mNewColor, 50, Speed);
                        }
                    }

                    if (mode == UleLightingEffectModes.Still)
                    {
                        eneDeviceObj.SetSynchronize();
                    }
                    break;
                // Galax receives mNewColor, which already holds this call's colour unless Red was
                // -1 or the pattern is Rainbow.
                case UleMemDeviceVendor.Galax:
                    galaxDeviceObj.SetLedEffect(mode, mNewColor, brig_level, Speed);
                    break;
                case UleMemDeviceVendor.Patriot_UH:
                    patriotUHDeviceObj.SetLedEffect(mode, newColor, 0, Speed);
                    break;
                case UleMemDeviceVendor.NuvoTon:
                    status = nuvotonDeviceObj.SetLedEffect(mode, newColor, 0, Speed);
                    break;
                case UleMemDeviceVendor.Sonix:
                    status = sonixDeviceObj.SetLedEffect(mode, newColor, 0, Speed);
                    break;
                default:
                    status = 4317u;
                    break;
            }
            return status;
        }

        /// <summary>
        /// Set effect LED pattern. (disk)
        /// </summary>
        /// <param name="Red"></param>
        /// <param name="Green"></param>
        /// <param name="Blue"></param>
        /// <param name="Speed"></param>
        /// <param name="Pattern"></param> <see cref="UleLightingEffectModes"/>
        private uint SetLEDEffectToDisk(int Red, int Green, int Blue, int Speed, int Pattern, bool bSync = false)
        {
            // Disk form: mode is cast straight from Pattern, so Pattern -1 sends mode -1 with the
            // colour rather than the previous pattern. ENE and Patriot disks get brightness 50,
            // Phison disks 90.
            int newColor = 0;
            uint status = EccConstants.Err_Success;

            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            newColor = (int)(0xFF000000 | Red << 16 | Green << 8 | Blue);
            mode = (UleLightingEffectModes)Pattern;

            if (Red != -1 && Pattern != (int)UleLightingEffectModes.Rainbow)
            {
                mNewColor = newColor;
            }

            switch (Manufacturer4Disk)
            {
                case UleDiskDeviceVendor.ENE:
                case UleDiskDeviceVendor.Patriot:

                    if (Pattern == -1)
                    {
                        eneDiskObj.SetLedEffect(mode, newColor, 50, Speed);
                    }
                    else
                    {

                        if (Red == -1)
                        {
                            eneDiskObj.SetLedEffect(mode, mNewColor, 50, Speed);
                        }
                    }

                    // Pattern and colour together send mNewColor, which was just set from this
                    // call unless the pattern is Rainbow. Example: Still with 0, 255, 0 sends
                    // 0xFF00FF00, while Rainbow with a colour resends the earlier colour.
                    if (Pattern != -1 && Red != -1)
                    {
                        eneDiskObj.SetLedEffect(mode, mNewColor, 50, Speed);
                    }
                    break;
                case UleDiskDeviceVendor.Phison:
                    // Phison disks get no call when both pattern and colour are given.
                    if (Pattern == -1)
                    {
                        phisonDiskObj.SetLedEffect(mode, newColor, 90, Speed);
                    }
                    else
                    {
                        if (Red == -1)
                        {
                            phisonDiskObj.SetLedEffect(mode, mNewColor, 90, Speed);
                        }
                    }
                    break;
                default:
                    status = 4317u;
                    break;
            }
            return status;
        }

        /// <summary>
        /// Set effect LED pattern. (PCIe)
        /// </summary>
        /// <param name="Red"></param>
        /// <param name="Green"></param>
        /// <param name="Blue"></param>
        /// <param name="Speed"></param>
        /// <param name="Pattern"></param> <see cref="UleLightingEffectModes"/>
        private uint SetLEDEffectToPCIe(int Red, int Green, int Blue, int Speed, int Pattern, bool bSync = false)
        {
            // PCIe/misc form for the nine accepted vendors, all served by eneMiscellaneousObj with
            // brightness 50; any other Manufacturer4Misc returns 4317u. As for Phison disks, a
            // call giving both pattern and colour sends nothing.
            int newColor = 0;
            uint status = EccConstants.Err_Success;

            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            newColor = (int)(0xFF000000 | Red << 16 | Green << 8 | Blue);
            mode = (UleLightingEffectModes)Pattern;

            if (Red != -1 && Pattern != (int)UleLightingEffectModes.Rainbow)
            {
                mNewColor = newColor ;
            }

            UleMiscDeviceVendor manufacturer = Manufacturer4Misc;
            if (manufacturer == UleMiscDeviceVendor.ENE ||
                manufacturer == UleMiscDeviceVendor.Patriot ||
                manufacturer == UleMiscDeviceVendor.Phison ||
                manufacturer == UleMiscDeviceVendor.Kingston ||
                manufacturer == UleMiscDeviceVendor.Adata ||
                manufacturer == UleMiscDeviceVendor.ViperGaming ||
                manufacturer == UleMiscDeviceVendor.MAXSUN ||
                manufacturer == UleMiscDeviceVendor.XPG_Adata ||
                manufacturer == UleMiscDeviceVendor.WD)
            {
                if (Pattern == -1)
                {
                    { 
                        eneMiscellaneousObj.SetLedEffect(mode, newColor, 50, Speed);
                    }
                }
                else
                {

                    if (Red == -1)
                    {
                        eneMiscellaneousObj.SetLedEffect(mode, mNewColor, 50, Speed);
                    }
                }
            }
            else
            {
                status = 4317u;
            }
            return status;
        }

        private uint SetLEDEffect2ToMem(int Pattern, int iColor, int Speed, int Brightness, bool bSync, bool bApplyNow = true)
        {
            // Direct form: mode, packed colour, brightness and speed go to the vendor object
            // unchanged. Status comes from Kingston, Corsair, CorsairV2, IT8295/IT8232, NuvoTon
            // and Sonix; the ENE, Patriot, Galax and Patriot_UH calls leave Err_Success, and
            // Apacer returns Err_Success with no device call.
            uint status = EccConstants.Err_Success;
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            mode = (UleLightingEffectModes)Pattern;

            switch (Manufacturer)
            {
                case UleMemDeviceVendor.Kingston:
                case UleMemDeviceVendor.Kingston_D5:
                    status = kingstonDeviceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleMemDeviceVendor.Corsair:
                    status = corsairDeviceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleMemDeviceVendor.CorsairV2:
                    if (corsairServiceObj != null)
                        status = corsairServiceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    if (corsairDCSObj != null)
                        status = corsairDCSObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleMemDeviceVendor.Use_IT8295:
                case UleMemDeviceVendor.Seltevia:
                    status = useIT8295DeviceObj.SetLedEffectEx(mode, iColor, Brightness, Speed, bSync, bApplyNow);
                    break;
                case UleMemDeviceVendor.SelteviaV2:
                case UleMemDeviceVendor.Use_IT8232:
                case UleMemDeviceVendor.Seltevia_Mixed:
                    status = useIT8232DeviceObj.SetLedEffectEx(mode, iColor, Brightness, Speed, bSync, bApplyNow);
                    break;
                case UleMemDeviceVendor.ENE:
                case UleMemDeviceVendor.Seltevia_ENE:
                    eneDeviceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    // As in SetLEDEffectToMem and Software_ControlToMem, a Still effect on ENE is
                    // followed by SetSynchronize.
                    if (mode == UleLightingEffectModes.Still)
                    {
                        eneDeviceObj.SetSynchronize();
                    }
                    break;
                case UleMemDeviceVendor.Patriot:
                    patriotDeviceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleMemDeviceVendor.Galax:
                    galaxDeviceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleMemDeviceVendor.Patriot_UH:
                    patriotUHDeviceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleMemDeviceVendor.NuvoTon:
                    status = nuvotonDeviceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleMemDeviceVendor.Sonix:
                    status = sonixDeviceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleMemDeviceVendor.Apacer:
                    break;
                default:
                    status = 4317u;
                    break;
            }
            return status;
        }

        private uint SetLEDEffect2ToDisk(int Pattern, int iColor, int Speed, int Brightness, bool bSync, bool bApplyNow = true)
        {
            // Direct form for disks; the disk object's return value is not kept, so a supported
            // ENE, Patriot or Phison disk yields Err_Success unless a call throws.
            uint status = EccConstants.Err_Success;
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            mode = (UleLightingEffectModes)Pattern;

            switch (Manufacturer4Disk)
            {
                case UleDiskDeviceVendor.ENE:
                case UleDiskDeviceVendor.Patriot:
                    eneDiskObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleDiskDeviceVendor.Phison:
                    phisonDiskObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                default:
                    status = 4317u;
                    break;
            }
            return status;
        }

        private uint SetLEDEffect2ToPCIe(int Pattern, int iColor, int Speed, int Brightness, bool bSync, bool bApplyNow = true)
        {
            // Direct form for the nine accepted misc vendors; the misc object's return value is
            // not kept.
            uint status = EccConstants.Err_Success;
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            mode = (UleLightingEffectModes)Pattern;

            UleMiscDeviceVendor manufacturer = Manufacturer4Misc;

            if (manufacturer == UleMiscDeviceVendor.ENE ||
                manufacturer == UleMiscDeviceVendor.Patriot ||
                manufacturer == UleMiscDeviceVendor.Phison ||
                manufacturer == UleMiscDeviceVendor.Kingston ||
                manufacturer == UleMiscDeviceVendor.Adata ||
                manufacturer == UleMiscDeviceVendor.ViperGaming ||
                manufacturer == UleMiscDeviceVendor.MAXSUN ||
                manufacturer == UleMiscDeviceVendor.XPG_Adata ||
                manufacturer == UleMiscDeviceVendor.WD)
            {
                eneMiscellaneousObj.SetLedEffect(mode, iColor, Brightness, Speed);
            }
            else
            {
                status = 4317u;
            }
            return status;
        }

        private uint Software_ControlToMem(int Pattern, int iColor, int Speed, int Brightness, bool bApplyNow = true)
        {
            // Fixed-value form. IT8295/IT8232 get brig_level, speed 0, no sync and immediate
            // apply, regardless of Brightness and bApplyNow; ENE gets brightness 0 and
            // SetSynchronize after Still; Galax gets speed 3; Corsair speed 0; Patriot,
            // Patriot_UH, NuvoTon and Sonix brightness 0; Kingston and CorsairV2 get the caller's
            // values.
            uint status = EccConstants.Err_Success;
            Color _nowColor = Color.FromArgb(iColor);
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            mode = (UleLightingEffectModes)Pattern;

            switch (Manufacturer)
            {
                case UleMemDeviceVendor.Use_IT8295:
                case UleMemDeviceVendor.Seltevia:
                    status = useIT8295DeviceObj.SetLedEffectEx(mode, iColor, brig_level, 0, false, true);
                    break;
                case UleMemDeviceVendor.SelteviaV2:
                case UleMemDeviceVendor.Use_IT8232:
                case UleMemDeviceVendor.Seltevia_Mixed:
                    status = useIT8232DeviceObj.SetLedEffectEx(mode, iColor, brig_level, 0, false, true);
                    break;
                case UleMemDeviceVendor.ENE:
                case UleMemDeviceVendor.Seltevia_ENE:
                    status = eneDeviceObj.SetLedEffect(mode, iColor, 0, Speed);
                    if (mode == UleLightingEffectModes.Still)
                    {
                        eneDeviceObj.SetSynchronize();
                    }
                    break;
                case UleMemDeviceVendor.Galax:
                    status = galaxDeviceObj.SetLedEffect(mode, iColor, Brightness, 3);
                    break;
                case UleMemDeviceVendor.Kingston:
                case UleMemDeviceVendor.Kingston_D5:
                    status = kingstonDeviceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleMemDeviceVendor.Corsair:
                    status = corsairDeviceObj.SetLedEffect(mode, iColor, Brightness, 0);
                    break;
                case UleMemDeviceVendor.CorsairV2:
                    if (corsairServiceObj != null)
                        status = corsairServiceObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    if (corsairDCSObj != null)
                        status = corsairDCSObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleMemDeviceVendor.Patriot:
                    patriotDeviceObj.SetLedEffect(mode, iColor, 0, Speed);
                    break;
                case UleMemDeviceVendor.Patriot_UH:
                    patriotUHDeviceObj.SetLedEffect(mode, iColor, 0, Speed);
                    break;
                case UleMemDeviceVendor.NuvoTon:
                    status = nuvotonDeviceObj.SetLedEffect(mode, iColor, 0, Speed);
                    break;
                case UleMemDeviceVendor.Sonix:
                    status = sonixDeviceObj.SetLedEffect(mode, iColor, 0, Speed);
                    break;
                case UleMemDeviceVendor.Apacer:
                    break;
                default:
                    status = 4317u;
                    break;
            }
            return status;
        }

        private uint Software_ControlToDisk(int Pattern, int iColor, int Speed, int Brightness, bool bApplyNow = true)
        {
            // Disk objects get brightness 0 with the caller's speed, and their status is returned.
            uint status = EccConstants.Err_Success;
            Color _nowColor = Color.FromArgb(iColor);
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            mode = (UleLightingEffectModes)Pattern;

            switch (Manufacturer4Disk)
            {
                case UleDiskDeviceVendor.ENE:
                case UleDiskDeviceVendor.Patriot:
                    status = eneDiskObj.SetLedEffect(mode, iColor, 0, Speed);
                    break;
                case UleDiskDeviceVendor.Phison:
                    status = phisonDiskObj.SetLedEffect(mode, iColor, 0, Speed);
                    break;
                default:
                    status = 4317u;
                    break;
            }
            return status;
        }

        private uint Software_ControlToPCIe(int Pattern, int iColor, int Speed, int Brightness, bool bApplyNow = true)
        {
            // The misc object gets brightness 0 with the caller's speed, and its status is
            // returned for the nine accepted vendors.
            uint status = EccConstants.Err_Success;
            Color _nowColor = Color.FromArgb(iColor);
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            mode = (UleLightingEffectModes)Pattern;

            UleMiscDeviceVendor manufacturer = Manufacturer4Misc;
            if (manufacturer == UleMiscDeviceVendor.ENE ||
                manufacturer == UleMiscDeviceVendor.Patriot ||
                manufacturer == UleMiscDeviceVendor.Phison ||
                manufacturer == UleMiscDeviceVendor.Kingston ||
                manufacturer == UleMiscDeviceVendor.Adata ||
                manufacturer == UleMiscDeviceVendor.ViperGaming ||
                manufacturer == UleMiscDeviceVendor.MAXSUN ||
                manufacturer == UleMiscDeviceVendor.XPG_Adata ||
                manufacturer == UleMiscDeviceVendor.WD)
            {
                status = eneMiscellaneousObj.SetLedEffect(mode, iColor, 0, Speed);
            }
            else
            {
                status = 4317u;
            }
            return status;
        }

        /// <summary>
        /// Set effect LED pattern. (Aver)
        /// </summary>
        /// <param name="Red"></param>
        /// <param name="Green"></param>
        /// <param name="Blue"></param>
        /// <param name="Speed"></param>
        /// <param name="Pattern"></param> <see cref="UleLightingEffectModes"/>
        private uint SetLEDEffectToAver(int Red, int Green, int Blue, int Speed, int Pattern, bool bSync = false)
        {
            // AverMedia component form: newColor and brightness 50 are always sent, so a call with
            // all three components at -1 sends -1 as the colour; mode is cast straight from
            // Pattern.
            int newColor = 0;
            uint status = EccConstants.Err_Success;

            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            newColor = (int)(0xFF000000 | Red << 16 | Green << 8 | Blue);
            mode = (UleLightingEffectModes)Pattern;

            if (Red != -1 && Pattern != (int)UleLightingEffectModes.Rainbow)
            {
                mNewColor = newColor;
            }

            switch (AverMediaDeviceType)
            {
                case UleAverMediaDevice.Addon_Card:
                    amAddonCardObj.SetLedEffect(mode, newColor, 50, Speed);
                    break; 
                case UleAverMediaDevice.Video_Capture_Box:
                    amVideoCaptureBoxObj.SetLedEffect(mode, newColor, 50, Speed);
                    break;
                default:
                    status = 4317u;
                    break;
            }
            return status;
        }

        private uint SetLEDEffect2ToAver(int Pattern, int iColor, int Speed, int Brightness, bool bSync, bool bApplyNow = true)
        {
            uint status = EccConstants.Err_Success;
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            mode = (UleLightingEffectModes)Pattern;

            switch (AverMediaDeviceType)
            {
                case UleAverMediaDevice.Addon_Card:
                    amAddonCardObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleAverMediaDevice.Video_Capture_Box:
                    amVideoCaptureBoxObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                default:
                    status = 4317u;
                    break;
            }

            return status;
        }

        private uint Software_ControlToAver(int Pattern, int iColor, int Speed, int Brightness, bool bApplyNow = true)
        {
            // Unlike SetLEDEffect2ToAver, this returns the device object's status.
            uint status = EccConstants.Err_Success;
            Color _nowColor = Color.FromArgb(iColor);
            UleLightingEffectModes mode = UleLightingEffectModes.Unknown;

            if (IsSupported == false)
            {
                status = 4317u;
                return status;
            }

            mode = (UleLightingEffectModes)Pattern;

            switch (AverMediaDeviceType)
            {
                case UleAverMediaDevice.Addon_Card:
                    status = amAddonCardObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                case UleAverMediaDevice.Video_Capture_Box:
                    status = amVideoCaptureBoxObj.SetLedEffect(mode, iColor, Brightness, Speed);
                    break;
                default:
                    status = 4317u;
                    break;
            }

            return status;
        }

        private void TurnOffRamLedToAver()
        {
            // An AverMediaDeviceType outside the two handled values does nothing.
            if (!IsSupported)
            {
                return;
            }

            switch (AverMediaDeviceType)
            {
                case UleAverMediaDevice.Addon_Card:
                    amAddonCardObj.DarkOff();
                    break;
                case UleAverMediaDevice.Video_Capture_Box:
                    amVideoCaptureBoxObj.DarkOff();
                    break;
            }
        }

        private void TurnOffRamLedToMem()
        {
            // Calls DarkOff on the object for Manufacturer; a vendor with no case, such as
            // Unknown, does nothing. CorsairV2 turns off both Corsair objects when present.
            if (!IsSupported)
            {
                return;
            }

            switch (Manufacturer)
            {
                case UleMemDeviceVendor.Kingston:
                case UleMemDeviceVendor.Kingston_D5:
                    kingstonDeviceObj.DarkOff();
                    break;
                case UleMemDeviceVendor.Corsair:
                    corsairDeviceObj.DarkOff();
                    break;
                case UleMemDeviceVendor.CorsairV2:
                    if (corsairServiceObj != null)
                        corsairServiceObj.DarkOff();
                    if (corsairDCSObj != null)
                        corsairDCSObj.DarkOff();
                    break;
                case UleMemDeviceVendor.Apacer:
                    apacerDeviceObj.DarkOff();
                    break;
                case UleMemDeviceVendor.Use_IT8295:
                case UleMemDeviceVendor.Seltevia:
                    useIT8295DeviceObj.DarkOff();
                    break;
                case UleMemDeviceVendor.SelteviaV2:
                case UleMemDeviceVendor.Use_IT8232:
                case UleMemDeviceVendor.Seltevia_Mixed:
                    useIT8232DeviceObj.DarkOff();
                    break;
                case UleMemDeviceVendor.ENE:
                case UleMemDeviceVendor.Seltevia_ENE:
                    eneDeviceObj.DarkOff();
                    break;
                case UleMemDeviceVendor.Patriot:
                    patriotDeviceObj.DarkOff();
                    break;
                case UleMemDeviceVendor.Galax:
                    galaxDeviceObj.DarkOff();
                    break;
                case UleMemDeviceVendor.Patriot_UH:
                    patriotUHDeviceObj.DarkOff();
                    break;
                case UleMemDeviceVendor.NuvoTon:
                    nuvotonDeviceObj.DarkOff();
                    break;
                case UleMemDeviceVendor.Sonix:
                    sonixDeviceObj.DarkOff();
                    break;
            }
        }

        private void TurnOffRamLedToDisk()
        {
            // Disk vendors other than ENE, Patriot and Phison do nothing.
            if (!IsSupported)
            {
                return;
            }

            switch (Manufacturer4Disk)
            {
                case UleDiskDeviceVendor.ENE:
                case UleDiskDeviceVendor.Patriot:
                    eneDiskObj.DarkOff();
                    break;
                case UleDiskDeviceVendor.Phison:
                    phisonDiskObj.DarkOff();
                    break;
            }
        }

        private void TurnOffRamLedToPCIe()
        {
            // Only the nine accepted misc vendors reach DarkOff; any other value does nothing.
            if (!IsSupported)
            {
                return;
            }

            UleMiscDeviceVendor manufacturer = Manufacturer4Misc;
            if (manufacturer == UleMiscDeviceVendor.ENE ||
                manufacturer == UleMiscDeviceVendor.Patriot ||
                manufacturer == UleMiscDeviceVendor.Phison ||
                manufacturer == UleMiscDeviceVendor.Kingston ||
                manufacturer == UleMiscDeviceVendor.Adata ||
                manufacturer == UleMiscDeviceVendor.ViperGaming ||
                manufacturer == UleMiscDeviceVendor.MAXSUN ||
                manufacturer == UleMiscDeviceVendor.XPG_Adata ||
                manufacturer == UleMiscDeviceVendor.WD)
            {
                eneMiscellaneousObj.DarkOff();
            }
        }

        private bool ChkSpdCondition(string xmlFilePath, out MemorySPDDumpFile spdInfoParser)
        {
            // Creates the SPD dump for the memory type WMI reports; xmlFilePath is not read. Any
            // exception from WMI or dump creation is logged and turned into false with a null
            // parser, and both memory detections stop there.
            bool status = false;
            SMBIOSMemoryTypes memoryTypeSmbios;
            WmiPhysicalMemory o_wmi = WmiPhysicalMemory.Instance;

            try
            {              
                memoryTypeSmbios = o_wmi.MemoryType;                             
                spdInfoParser = MemorySPDDumpFile.CreateInstance(memoryTypeSmbios);               
                status = true;

            }
            catch (Exception ex)
            {
                status = false;
                spdInfoParser = null;
                LogFile.wrLog("PeripheralDeviceManagment.ChkSpdCondition() get exception:" + ex.Message, true);
            }

            return status;
        }

        private bool GetMemorySpdInfo(MemorySPDDumpFile spdInfoParser, ref List<UleRamModuleInformation> lstInfo)
        {
            // Appends upper-cased, trimmed manufacturer and part number for each SPD entry with a
            // manufacturer, skipping the rest; the list is appended to, not cleared, and the
            // result is always true.
            Boolean status = true;

            foreach (MemorySPDInfo info in spdInfoParser.SPDInfos)
            {  
                if (info.Manufacture != null)
                {
                    String _manuID = info.Manufacture.ToUpper().Trim();
                    String _partNumber = info.PartNumber.ToUpper().Trim();
                    lstInfo.Add(new UleRamModuleInformation(_manuID, _partNumber));
                }
            }
            return status;
        }

        /// <summary>
        /// Return memory type of ram SPD string.
        /// </summary>
        /// <param name="spdInfoParser"></param>
        /// <returns></returns>
        private bool GetMemorySpdInfo(MemorySPDDumpFile spdInfoParser, ref List<UleRamModuleInformation> lstInfo, ref String DramType)
        {
            // Unlike the two-argument overload, entries are not filtered on a null manufacturer,
            // and DramType ends as the type of the last entry.
            Boolean status = true;

            foreach (MemorySPDInfo info in spdInfoParser.SPDInfos)
            {
                String _manuID = info.Manufacture.ToUpper().Trim();
                String _partNumber = info.PartNumber.ToUpper().Trim();
                DramType = info.Type.ToUpper().Trim();
                lstInfo.Add(new UleRamModuleInformation(_manuID, _partNumber));
            }

            return status;
        }

        private bool GetMemoryType(MemorySPDDumpFile spdInfoParser, ref String DramType, ref List<UleRamModuleInformation> lstRamInfos)
        {
            // Refills lstRamInfos from SPD entries that have a manufacturer, creating the list
            // when null and clearing it otherwise. Returns false only for a null parser, leaving
            // the list empty and DramType unchanged. Example: entries [no manufacturer, X/"DDR 5",
            // X/"DDR 5"] give two modules and DramType "DDR 5".
            Boolean status, getType;
            UleRamModuleInformation ramInfo = new UleRamModuleInformation(string.Empty, string.Empty);
            getType = true;
            status = true;

            if (lstRamInfos == null)
            {
                lstRamInfos = new List<UleRamModuleInformation>();
            }
            if (lstRamInfos.Count > 0)
            {
                lstRamInfos.Clear();
            }
            if (spdInfoParser == null)
            {
                return false;
            }
            foreach (var info in spdInfoParser.SPDInfos)
            {
                if (info.Manufacture != null)
                {
                    ramInfo = new UleRamModuleInformation(string.Empty, string.Empty);
                    ramInfo.Manufacture = info.Manufacture.ToUpper().Trim();
                    ramInfo.PartNumber = info.PartNumber.ToUpper().Trim();
                    // getType makes only the first entry with a manufacturer supply DramType, so a
                    // later entry of another type is not noticed here.
                    if (getType)
                    {
                        DramType = info.Type.ToUpper().Trim();
                        getType = false;
                    }
                    lstRamInfos.Add(ramInfo);
                }
            }

            return status;
        }
    }
}
