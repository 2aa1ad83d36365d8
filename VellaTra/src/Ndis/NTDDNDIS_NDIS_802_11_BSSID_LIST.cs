using System;
using System.Runtime.InteropServices;

namespace VellaTra.Ndis {
    /// <summary>
    /// Do not use this structure. Use BssidList class instead
    /// </summary>
    [Obsolete("Do not use this structure. Use BssidList class instead", true)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NTDDNDIS_NDIS_802_11_BSSID_LIST{
        public uint NumberOfItems;
        /// <summary>
        /// Only one entry is inline. Entries beyond the first lie outside this layout.
        /// </summary>
        public NTDDNDIS_NDIS_WLAN_BSSID Bssid;
    };
}
