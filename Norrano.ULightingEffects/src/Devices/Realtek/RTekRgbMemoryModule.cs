/*
 * Mirrors the native structures and entry points of rtk_uthsb_dllx64.dll so that a bridged storage
 * device can be scanned, opened and closed from managed code. bridge_dev_scan takes a USB_ID and
 * writes into a SCAN_RESULT, whose SSD_INFO nests identify, discovery and ATA security records
 * inline. Field order and types in each struct fix its binary layout, so renaming a field is
 * harmless, but reordering, resizing or inserting one changes what the native side reads.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Norrano.ULightingEffects.Devices.Realtek
{
    /// <summary>
    /// Pack = 1 removes padding, and both fields are 64-bit, so the struct is 16 bytes, with VID at
    /// offset 0 and PID at offset 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USB_ID
    {
        public ulong VID;
        public ulong PID;
    };

    /// <summary>
    /// Each described field is followed by a null uint, giving six 4-byte fields, 24 bytes in
    /// default sequential layout.
    /// </summary>
    struct identify_info
    {
        //ATA_IDENTIFY_DATA, word index 10, occupy 20 bytes
        internal uint serial_num;    /* Device serial No. directly print on window */
        internal uint null0;
        //ATA_IDENTIFY_DATA, word index 23, occupy 8 bytes
        internal uint fw_rev;       /* Device firmware revision E.G: "30.75H31." */
        internal uint null1;
        //ATA_IDENTIFY_DATA, word index 27, occupy 40 bytes
        internal uint model_num;         /* Device model number E.G: "Kingston" */
        internal uint null2;
    };

    /// <summary>
    /// Later fields are grouped under the prefixes of the leading ones; mixed ulong, uint and
    /// ushort sizes mean sequential layout may pad before each ulong, so moving one field shifts
    /// every later offset.
    /// </summary>
    struct discovery_info
    {
        internal uint tper;
        internal uint locking;
        internal uint geometry;
        internal uint single_user_mode;
        internal uint opalv10;
        internal uint opalv20;
        internal uint pyritev100;
        internal uint pyritev200;
        internal uint blocksid;
        internal uint tper_ack_nack;
        internal uint tper_async;
        internal uint tper_buffer_mgt;
        internal uint tper_comid_mgt;
        internal uint tper_streaming;
        internal uint tper_sync;
        internal uint locking_locked;
        internal uint locking_locking_enabled;
        internal uint locking_locking_supported;
        internal uint locking_mbr_not_supported;
        internal uint locking_mbr_done;
        internal uint locking_mbr_enabled;
        internal uint locking_media_encrypt;
        internal uint geometry_align;
        internal uint blocksid_sid_value;
        internal uint blocksid_sid_block;
        internal uint blocksid_hw_reset;
        internal uint single_user_mode_any;
        internal uint single_user_mode_all;
        internal uint single_user_mode_policy;
        internal uint reserved0;
        internal uint reserved1;
        internal ulong geometry_alignment_granularity;
        internal uint geometry_logical_blocksize;
        internal uint reserved2;
        internal ulong geometry_lowest_aligned_lba;
        internal uint single_user_mode_locking_objects;
        internal ushort opalv10_base_comid;
        internal ushort opalv10_num_comids;
        internal ushort opalv20_base_comid;
        internal ushort opalv20_num_comids;
        internal uint opalv20_initial_pin;
        internal uint opalv20_reverted_pin;
        internal ushort opalv20_num_admins;
        internal ushort opalv20_num_users;
        internal uint opalv20_range_crossing;
        internal uint reserved3;
        internal ushort pyritev100_base_comid;
        internal ushort pyritev100_num_comids;
        internal ushort pyritev100_initial_pin;
        internal ushort pyritev100_reverted_pin;
        internal ushort pyritev200_base_comid;
        internal ushort pyritev200_num_comids;
        internal ushort pyritev200_initial_pin;
        internal ushort pyritev200_reverted_pin;
        internal uint reserved4;
    };

    /// <summary>
    /// Twelve 16-bit fields make a 24-byte record with no padding.
    /// </summary>
    struct ata_sec_info
    {
        internal ushort supported;
        internal ushort enabled;
        internal ushort locked;
        internal ushort frozen;
        internal ushort expired;
        internal ushort enh_sec_erase_supported;
        internal ushort reserved00;
        internal ushort master_pwd_cap;
        internal ushort reserved01;
        internal ushort master_pwd_id;
        internal ushort normal_sec_erase_time;
        internal ushort enhanced_sec_erase_time;
    };

    /// <summary>
    /// The three records are embedded by value, so the size of SSD_INFO is their sum plus any
    /// alignment between them.
    /// </summary>
    public struct SSD_INFO
    {
        internal identify_info identify;
        internal discovery_info discovery;
        internal ata_sec_info ata_sec;
    };

    internal static class SDI
    {
        /// <summary>
        /// Both string fields of SCAN_RESULT use this constant, so their fixed buffers stay the
        /// same length.
        /// </summary>
        internal const int NAME_STR_LEN = 512;
    };

    public struct SCAN_RESULT
    {
        /// <summary>
        /// ByValTStr marshals each name as an inline buffer of 512 characters that includes the
        /// terminator, so a longer string is cut short.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SDI.NAME_STR_LEN)]
        public string NAME;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = SDI.NAME_STR_LEN)]
        public string BR_NAME;
        public SSD_INFO SsdInfo;
    };

    [SuppressUnmanagedCodeSecurity]
    public static class RealtekNativeMethods
    {
        [NonSerialized]
        public const string ModuleName = "rtk_uthsb_dllx64.dll";

        /// <summary>
        /// Cdecl matches the native export; both structs pass by reference, so the native side can
        /// fill scanResult, and its int result goes back to the caller unchecked.
        /// </summary>
        [DllImport("rtk_uthsb_dllx64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int bridge_dev_scan([MarshalAs(UnmanagedType.Struct)] ref USB_ID usbId, int id_num, [MarshalAs(UnmanagedType.Struct)] ref SCAN_RESULT scanResult);

        /// <summary>
        /// StringBuilder marshals as a native string buffer holding the device path; the returned
        /// IntPtr is the kind of handle that bridge_close_handle takes.
        /// </summary>
        [DllImport("rtk_uthsb_dllx64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr bridge_open_handle(StringBuilder dev_path);

        [DllImport("rtk_uthsb_dllx64.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int bridge_close_handle(IntPtr dHandle);
    }

}
