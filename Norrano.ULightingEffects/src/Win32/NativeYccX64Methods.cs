namespace Norrano.ULightingEffects.Win32
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    ///<summary> 
    ///  The static class that contains the Native API mappings for YccDrvv3.dll 
    ///</summary> 
    [SuppressUnmanagedCodeSecurity]
    [Serializable]
    public static class NativeYccX64Methods
    {
        #region Constants 
        /// <summary> 
        /// The NYccDrvv3 module name. 
        /// </summary> 
        [NonSerialized]
        public const string ModuleName = "YccDrvv3.dll";
        #endregion


        #region Methods 

        /// <summary>
        /// This function is use for device memory physical address map to user space,The virtual 
        /// address is returned for use by the calling application,don't use for DDR memory address
        /// change WC if possible.
        /// </summary>
        /// <param name="phyAddr">Physics memory Address that needs to be map</param>
        /// <param name="memSize">Memory size to allocate</param>
        /// <returns> Returns IntPtr to map to</returns>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
            EntryPoint = "MapMem")]
        public static extern IntPtr MapMem(uint phyAddr, uint memSize);

        /// <summary>
        /// This function is use for unmap memory map
        /// </summary>
        /// <param name="pVirAddr">virtual addr to unmap map</param>
        /// <param name="memSize">Memory size to allocate</param>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
            EntryPoint = "UnMapMem")]
        public static extern void UnMapMem(IntPtr pVirAddr, uint memSize);

        /// <summary>
        /// This function is use for device memory physical address map to user space,The virtual 
        /// address is returned for use by the calling application,don't use for DDR memory address
        /// change WC if possible.
        /// </summary>
        /// <param name="Address">The address.</param>
        /// <param name="Length">The length.</param>
		[Obsolete("This method is obsolete. Call MapMem instead.", true)]
		[DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
             EntryPoint = "MapMemEx")]
        public static extern IntPtr MapMemEx(ulong Address, ulong Length);

        /// <summary>
        /// This function is use for unmap memory map
        /// </summary>
		[Obsolete("This method is obsolete. Call UnMapMem instead.", true)]
		[DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
             EntryPoint = "UnMapMemEx")]
        public static extern bool UnMapMemEx(IntPtr ptr);

        /// <summary>
        /// This function is out put 32 bit data parameters with 32 bit address
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
            EntryPoint = "SMICmd")]
        public static extern bool SMICmd(ref ulong eax, ref ulong ebx, ref ulong ecx, ref ulong edx, ref ulong esi, ref ulong edi, ref ulong flag);

        /// <summary>
        /// This function is out put 32 bit data parameters with 64 bit address
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
            EntryPoint = "SMICmd64")]
        public static extern bool SMICmd64(ref ulong eax, ref ulong ebx, ref ulong ecx, ref ulong edx, ref ulong esi, ref ulong edi, ref ulong flag);

        /// <summary>
        /// This function is read data from 32 bit address
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
            EntryPoint = "ReadMSR")]
        public static extern uint ReadMSR(uint idx, out ulong data);

        /// <summary>
        /// This function is read data from 64 bit address
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
            EntryPoint = "ReadMSR64")]
        public static extern uint ReadMSR64(ulong idx, IntPtr data);

        /// <summary>
        /// This function is write data to device's 32 bit address
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
            EntryPoint = "WriteMSR")]
        public static extern uint WriteMSR(uint idx, ref ulong data);

        /// <summary>
        /// This function is write data to device's 64 bit address
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true,
             EntryPoint = "WriteMSR64")]
        public static extern uint WriteMSR64(ulong idx, IntPtr data);

        /// <summary>
        /// This function is out put 8 bit data parameters
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_outp")]
        public static extern void gb_outp(uint Port, byte DataValue);

        /// <summary>
        /// This function is out put 16 bit data parameters
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_outpw")]
        public static extern void gb_outpw(uint Port, ushort DataValue);

        /// <summary>
        /// This function is out put 32 bit data parameters
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_outpd")]
        public static extern void gb_outpd(uint Port, uint DataValue);

        /// <summary>
        /// This function is input 8 bit data parameters
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_inp")]
        public static extern byte gb_inp(uint Port);

        /// <summary>
        /// This function is input 16 bit data parameters
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_inpw")]
        public static extern ushort gb_inpw(uint Port);

        /// <summary>
        /// This function is input 32 bit data parameters
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "gb_inpd")]
        public static extern uint gb_inpd(uint Port);

        /// <summary>
        /// This function is alocate nMemorySize Memory
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "YCC_Alloc_Kernel_PhysMem")]
        public static extern uint YCC_Alloc_Kernel_PhysMem(uint dwSize, IntPtr ptPageAddr);

        /// <summary>
        /// This function is Free Physical Memory
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "YCC_Free_Kernel_PhysMem")]
        public static extern uint YCC_Free_Kernel_PhysMem(ulong dwHandle);

        /// <summary>
        /// This function is get physaddr from [dwHandle + dwOffset]
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "YCC_TranslateLinsToPhys")]
        public static extern bool YCC_TranslateLinsToPhys(ulong dwHandle, ref ulong pPhysAddr);

        /// <summary>
        /// This function is Copy From user Space to Physmem
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "YCC_MapMem_Copy_Userbuf_To_Phys")]
        public static extern bool YCC_MapMem_Copy_Userbuf_To_Phys(ulong dwSrc, ulong Dest, uint size);

        /// <summary>
        /// This function is access hardware port
        /// </summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "access_io_port")]
        public static extern bool access_io_port(ushort port, uint inData, ref uint outData, ushort op, ushort data_len);
        #endregion
    }
}
