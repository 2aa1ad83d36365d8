using System.Runtime.InteropServices;

namespace VellaTra.Ndis {
    /// <summary>
    /// Describes the NIC's current <see cref="Win32Api.DeviceIoControlRequest.OID_802_11_CONFIGURATION"/> Configuration
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NDIS_802_11_CONFIGURATION {
        public uint Length;             /* in bytes */
        public uint BeaconPeriod;       /* in Kusec */
        public uint ATIMWindow;         /* in Kusec */
        public uint DSConfig;           /* Channel, in milliwatts */
        /// <summary>
        /// Embedded by value, so its four uints follow DSConfig inline and the whole struct is 32
        /// bytes.
        /// </summary>
        public NDIS_802_11_CONFIGURATION_FH FHConfig;
    }
}
