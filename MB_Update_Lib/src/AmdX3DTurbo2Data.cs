/*
 * Lays out a single Mode byte, packed with no padding, for marshaling.
 */
using System;
using System.Runtime.InteropServices;

namespace MB_Update_Lib
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AmdX3DTurbo2Data
    {
        [MarshalAs(UnmanagedType.U1)]
        public Byte Mode;
    }
}
