using System;
using System.Runtime.InteropServices;

namespace VellaTra.Ndis {
    /// <summary>
    /// Do not use this structure. Use BssidListItem class instead
    /// </summary>
    [Obsolete("Do not use this structure. Use BssidListItem class instead", true)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NTDDNDIS_NDIS_WLAN_BSSID_EX{
        /// <summary>
        /// length of fixed portion of structure, doesn't include pointers to variable data.<BR/>
        /// It includes IEs/MDs though (which use the same address space as VariableData).<BR/>
        /// The amount of total data is Length + VariableDataLength.<BR/>
        /// Length >= offsetof(NDIS_WLAN_BSSID, IEs) = 60 + length of IEs push to mutiple of 4 = XX.<BR/>
        /// <BR/>
        /// So far IEs is the only variable length variable, no Metadata is suppored so far, and the<BR/>
        /// length of the IEs is the length of the VariableDataLength.<BR/>
        /// </summary>
        public uint Length;           // (Below) length of bytes of following variable data.<BR/>
        /// <summary>
        /// BSSID adddress of AP (AdHoc if ESS bit is not set in capability)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] MacAddress;                      // BSSID
        /// <summary>
        /// Not used, just a pad.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] Reserved;
        /// <summary>
        /// SSID.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public NTDDNDIS_NDIS_802_11_SSID Ssid;
        /// <summary>
        /// WEP not set (0) or enabled (1).
        /// </summary>
        public uint Privacy;            // Wep Enabled?
        /// <summary>
        /// Receive signal strenght in dBm.
        /// </summary>
        public int Rssi;                // receive signal
        /// <summary>
        /// Operation mode.
        /// </summary>
        public NDIS_802_11_NETWORK_TYPE NetworkTypeInUse;
        /// <summary>
        /// Radio configuration data.
        /// </summary>
        public NDIS_802_11_CONFIGURATION Configuration;
        /// <summary>
        /// Operation mode
        /// </summary>
        public NDIS_802_11_NETWORK_INFRASTRUCTURE InfrastructureMode;
        /// <summary>
        /// Rates supported by this AP.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] SupportedRates;
        /// <summary>
        /// (Above) length of data (bytes) in VariableData field, follows<BR/>
        /// whole fixed length part of structure, including Rates.<BR/>
        /// This appears to always be 0.<BR/>
        /// </summary>
        public uint IELength;
    };
}
