namespace VellaTra.Ndis {
    /// <summary>
    /// The <see cref="Oid.OID_802_11_ADD_WEP"/> value: a WEP key and its index.
    /// </summary>
    public class NDIS_802_11_WEP {
        internal uint keyIndex = 0;
        /// <summary>
        /// Kept in step with keyMaterial only through the KeyMaterial setter.
        /// </summary>
        internal uint keyLength = 0;
        internal byte[] keyMaterial = new byte[0];

        /// <summary>
        /// Key index, with the NTDDNDIS_NDIS_802_11_WEP.KeyFlags bits
        /// </summary>
        public uint KeyIndex {
            get { return keyIndex; }
            set { keyIndex = value; }
        }

        public byte[] KeyMaterial {
            get { return keyMaterial; }
            set {
                keyMaterial = value;
                // A null array throws here. SetInformation fits at most 60 key bytes in its
                // 72-byte buffer.
                keyLength = (uint)value.Length;
            }
        }
    }
}
