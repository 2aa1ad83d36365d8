namespace VellaTra.Ndis {
    /// <summary>
    /// The <see cref="Oid.OID_802_11_RSSI"/> value: received signal strength in dBm.
    /// </summary>
    public class NDIS_802_11_RSSI {
        /// <summary>
        /// Stays 0 after a failed query, because QueryInformation passes 0 as the default.
        /// </summary>
        private int rssi = 0;

        public int RSSI {
            get { return rssi; }
            set { rssi = value; }
        }
    }
}
