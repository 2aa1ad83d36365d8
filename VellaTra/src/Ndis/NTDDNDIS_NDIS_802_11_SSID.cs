using System;
using System.Runtime.InteropServices;

namespace VellaTra.Ndis {
    /// <summary>
    /// Do not use this structure. Use NDIS_802_11_SSID class instead
    /// </summary>
    [Obsolete("Do not use this structure. Use NDIS_802_11_SSID class instead")]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NTDDNDIS_NDIS_802_11_SSID{
        /// <summary>
        /// The Ssid buffer is always 32 bytes inline. Only its first SsidLength bytes are
        /// meaningful, and the rest is filler.
        /// </summary>
        public uint SsidLength;                       // length of SSID field below, in bytes;
                                                      // this can be zero.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]// SSID information field 32
        public byte[] Ssid;
    };
}
