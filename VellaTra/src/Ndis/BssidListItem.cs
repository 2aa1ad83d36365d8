using System;

namespace VellaTra.Ndis {
    /// <summary>
    /// One NDIS_WLAN_BSSID_EX entry of a <see cref="BssidList"/>.
    /// </summary>
    public class BssidListItem {
        /// <summary>
        /// This refers to the list's buffer and does not copy it. Querying the same BssidList again
        /// changes what this item returns.
        /// </summary>
        private byte[] buffer;
        private int offset;

        internal BssidListItem(byte[] buffer, int offset) {
            this.buffer = buffer;
            this.offset = offset;
        }

        /// <summary>
        /// BSSID of the access point
        /// </summary>
        public NDIS_802_3_ADDRESS MacAddress {
            // Offset 4 skips the entry's Length field. The address takes bytes 4-9, and 10-11 are
            // not read.
            get { return new NDIS_802_3_ADDRESS(buffer, offset + 4); }
        }

        public string Ssid {
            // The SSID block is a 4-byte length plus 32 bytes, so it covers 12-47 and Privacy
            // follows at 48.
            get { return new NDIS_802_11_SSID(buffer, offset + 12).Ssid; }
        }

        /// <summary>
        /// WEP not set (0) or enabled (1)
        /// </summary>
        public uint Privacy {
            get { return BitConverter.ToUInt32(buffer, offset + 48); }
        }

        /// <summary>
        /// Receive signal strength in dBm
        /// </summary>
        public int Rssi {
            // This is read as signed so negative dBm values keep their sign.
            get { return BitConverter.ToInt32(buffer, offset + 52); }
        }

        public NDIS_802_11_NETWORK_TYPE NetworkTypeInUse {
            get { return (NDIS_802_11_NETWORK_TYPE)BitConverter.ToUInt32(buffer, offset + 56); }
        }

        public NDIS_802_11_NETWORK_INFRASTRUCTURE InfrastructureMode {
            // Bytes 60-91 are not read here.
            get { return (NDIS_802_11_NETWORK_INFRASTRUCTURE)BitConverter.ToUInt32(buffer, offset + 92); }
        }

        public NDIS_802_11_SUPPORTED_RATES SupportedRates {
            // The last 16 bytes of the fixed part, 96-111.
            get { return new NDIS_802_11_SUPPORTED_RATES(buffer, offset + 96, 16); }
        }
    }
}
