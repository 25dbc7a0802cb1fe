/*
 * Wraps a native Corsair protocol-details structure as an immutable managed object: the two
 * version strings are read from ANSI pointers (null when a pointer is zero), the two protocol
 * numbers are copied as they are, and the breaking-changes flag becomes true for any nonzero
 * value.
 */
using System;
using System.Runtime.InteropServices;
using Norrano.ULightingEffects.Devices.Corsair.Structure;

namespace Norrano.ULightingEffects.Devices.Corsair.Enumeration
{
    /// <summary>
    ///  Corsair SDK protocol details
    /// </summary>
    public class CorsairProtocolDetailsGeneric
    {
        #region Property
        public string SdkVersion { get; }
        public string ServerVersion { get; }
        public int SdkProtocolVersion { get; }
        public int ServerProtocolVersion { get; }
        public bool BreakingChanges { get; }
        #endregion

        /// <summary>
        /// Being internal, it can be called only from inside this assembly (or its friends), and it
        /// sets every get-only property exactly once.
        /// </summary>
        internal CorsairProtocolDetailsGeneric(CorsairProtocolDetails nativeDetails)
        {
            this.SdkVersion = nativeDetails.sdkVersion == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(nativeDetails.sdkVersion);
            this.ServerVersion = nativeDetails.serverVersion == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(nativeDetails.serverVersion);
            this.SdkProtocolVersion = nativeDetails.sdkProtocolVersion;
            this.ServerProtocolVersion = nativeDetails.serverProtocolVersion;
            this.BreakingChanges = nativeDetails.breakingChanges != 0;
        }
    }
}
