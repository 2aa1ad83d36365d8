/*
 * Frequency-hopping block embedded as the last field of NDIS_802_11_CONFIGURATION; sequential
 * layout makes declaration order the marshalled byte order.
 */
using System.Runtime.InteropServices;

namespace VellaTra.Ndis {
    /// <summary>
    /// NDIS_802_11_CONFIGURATION sub-structure, provides FreqHopping Configuration.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NDIS_802_11_CONFIGURATION_FH {
        public uint Length;
        public uint HopPattern;
        public uint HopSet;
        public uint DwellTime;
    }
}
