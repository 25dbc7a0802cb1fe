/*
 * Declares the index and identifier enumerations for the driver, PCI and extended tables,
 * alongside an empty Driver_Lib class. Most of the index enums start at zero and count up in
 * declaration order, so each member's value is its position. The identifier enums pin explicit
 * numbers instead, and some of those numbers are shared or negative. Operating-system members with
 * matching names sit at different values in DriverTable_Index_num and IDtoDriver_Index_enum, so a
 * value from one enum never lines up with the other.
 */
using System.ComponentModel;
using System.Security.Cryptography;
using System.Security.Policy;
using RgbCommon;
using static MB_Update_Lib.Driver_Fun;
using Norrano.DeviceDriver;
using System.Diagnostics.Eventing.Reader;

namespace MB_Update_Lib
{
    public class Driver_Lib
    {
    }

    public enum DriverDesp_Index_enum
    {
        Num,
        Driver_Desp,
        Driver_Tip
    }

    /// <summary>
    /// Members count from 0, so Driver_Ver is 5, Current_Ver is 13, W10 is 21 and W1064 is 22. In
    /// IDtoDriver_Index_enum, W10 is 15, so a cast between the two enums lands on the wrong column.
    /// </summary>
    public enum DriverTable_Index_num
    {
        Num,
        Item,
        Driver_Desp_Num,
        Driver_Path,
        Driver_Exe_File,
        Driver_Ver,
        Driver_Option,
        Driver_Run_Flag,
        Win1164,
        WinME,
        Win2K,
        WinXP,
        WinNT,
        Current_Ver,
        XP64,
        Visat,
        Vista64,
        W7,
        W764,
        W8,
        W864,
        W10,
        W1064
    }

    /// <summary>
    /// Values are fixed explicitly and skip 8, so casting 8 gives an unnamed value. A field of this
    /// type left at its default holds 0, which is Check_PCI_Device, not Check_Unknow (-1).
    /// </summary>
    public enum DriverVer_Index_enum
    {
        Check_Unknow = -1,
        Check_PCI_Device = 0,
        Check_INF = 1,
        Check_IAA = 2,
        Check_Enable_S3_USB_Path = 3,
        Check_Intel_VGA_Driver = 4,
        Check_GEST = 5,
        Check_UltraTPM = 6,
        Check_Easysaver = 7,
        Check_DES2 = 9,
        Check_Smart6 = 10,
        Check_XHD = 11,
        Search_REG_Key = 98,
        Check_REG_Key = 99
    }

    /// <summary>
    /// ExDrv_Unknow is 0, so a field of this type left at its default reads as unknown.
    /// </summary>
    public enum ExceptionDriverID
    {
        ExDrv_Unknow = 0,
        ExDrv_Norton = 378,
        ExDrv_Dragon = 661,
        ExDrv_CfosSpeed = 670,
        ExDrv_RaidXpert = 672,
        /// <summary>
        /// ME below also holds 673, so the two compare equal, a switch cannot list both as cases,
        /// and ToString on 673 may return either name.
        /// </summary>
        ExDrv_SmartBackup = 673,
        ExDrv_RyzenMaster = 676,
        ExDrv_XTU = 677,
        ExDrv_FW_Update_5701_1 = 1680,
        ExDrv_Dongle_FW_Update_5702 = 1681,
        ExDrv_FW_Update_5701_2 = 1682,
        ExDrv_FW_Update_5701_3 = 1683,
        ExDrv_FW_Update_5701_4 = 1684,
        ExDrv_FW_Update_5702_1 = 1685,
        ExDrv_FW_Update_5702_2 = 1686,
        ExDrv_FW_Update_5701_5 = 1687,
        ExDrv_FW_Update_5701_6 = 1688,
        ExDrv_FW_Update_5701_7 = 1689,
        ExDrv_FW_Update_5701_8 = 1690,
        ExDrv_FW_Update_5701_9 = 1691,
        ExDrv_FW_Update_5701_10 = 1692,
        ExDrv_FW_Update_5702_3 = 1693,
        ExDrv_FW_Update_5702_4 = 1694,
        ExDrv_AIBOOST = 2690,
        ExDrv_INTEL_AI_OC = 3710,
        ExDrv_AMD_AI_OC = 3711,
        ExDrv_AMD_X3D = 4719,
        ExDrv_MONITOR_AI = 4721,
        ExDrv_RyzenMaster_AM4 = 4722,
        ExDrv_Google_Chrome = 5733,
        // Named by LanriNorControl; the comment there gives 673 for ME. The table numbers of EC,
        // the GiMATE ME WebUI package and CrossFire are not known, so they sit outside the table range.
        ME = 673,
        EC = -2,
        GimateMeWUI = -3,
        CrossFires = -4
    }

    /// <summary>
    /// Counts from 0: Default_Ver is 3, and the platform columns run from AMD_AM4 at 4 to Intel_900
    /// at 8.
    /// </summary>
    public enum ExtendedTable_Index_enum
    {
        Num,
        Description,
        Driver_Path,
        Default_Ver,
        AMD_AM4,
        AMD_AM5,
        Intel_700,
        Intel_800,
        Intel_900
    }

    /// <summary>
    /// Counts from 0, but the OS columns start at 3 (Win1164) rather than 8, and this enum spells
    /// the member Vista, not Visat.
    /// </summary>
    public enum IDtoDriver_Index_enum
    {
        Num,
        ID_num,
        Driver_Num,
        Win1164,
        WinME,
        Win2K,
        WinXP,
        WinNT,
        XP64,
        Vista,
        Vista64,
        W7,
        W764,
        W8,
        W864,
        W10,
        W1064
    }

    /// <summary>
    /// Unlike the other index enums, Num is the last member here, at 5, and szPCIInfo is 0.
    /// </summary>
    public enum PCITable_Index_enum
    {
        szPCIInfo,
        VendorDeviceID,
        ispeccase,
        SubSystemID,
        Item,
        Num
    }

    /// <summary>
    /// This is a separate enum type from ExceptionDriverID, so comparing its values with driver IDs
    /// needs an explicit cast.
    /// </summary>
    public enum Special_Network_Device_Enum
    {
        Rtk8851Bt = 2693,
        Rtk8851BtforAmd = 4714
    }

}
