using System;
using System.Runtime.InteropServices;

namespace VellaTra.Ndis {
    /// <summary>
    /// Do not use this structure. Use NDIS_802_11_FIXED_IEs class instead
    /// </summary>
    [Obsolete("Do not use this structure. Use NDIS_802_11_FIXED_IEs class instead")]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NTDDNDIS_802_11_FIXED_IEs{
        /// <summary>
        /// Copied inline as exactly 8 bytes, so with the two ushorts the struct marshals to 12
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Timestamp;
        public ushort BeaconInterval;
        public ushort Capabilities;
    };
}
