using System;

namespace VellaTra.Ndis {
    /// <summary>
    /// Describes the NIC's current <see cref="Win32Api.DeviceIoControlRequest.OID_802_11_NETWORK_TYPE"/> Network Type
    /// </summary>
    public enum NDIS_802_11_NETWORK_TYPE : uint {
        /// <summary>
        /// Ndis802_11FH
        /// </summary>
        FrequencyHopping = 0,
        /// <summary>
        /// Ndis802_11DS
        /// </summary>
        DirectSequencing = 1,
        /// <summary>
        /// Ndis802_11OFDM5
        /// </summary>
        ODFM5 = 2,
        /// <summary>
        /// Ndis802_11OFDM24
        /// </summary>
        OFDM24 = 3,
        /// <summary>
        /// Ndis802_11Automode
        /// </summary>
        Automode = 4,
        /// <summary>
        /// Ndis802_11NetworkTypeMax
        /// </summary>
        Max = 5,
        /// <summary>
        /// Sometimes weird numbers are reported
        /// </summary>
        Unknown = UInt32.MaxValue
    }
}
