/*
 * Holds the fields of an add-key request: an index, the key bytes, the BSSID and the receive
 * sequence counter.
 */
namespace VellaTra.Ndis {
    /// <summary>
    /// The <see cref="Oid.OID_802_11_ADD_KEY"/> value: a key, its index, BSSID and receive sequence counter.
    /// </summary>
    public class NDIS_802_11_KEY {
        internal uint keyIndex = 0;
        /// <summary>
        /// Always equals the length of keyMaterial, because only the KeyMaterial setter changes
        /// either of them.
        /// </summary>
        internal uint keyLength = 0;
        internal NDIS_802_3_ADDRESS macAddress = new NDIS_802_3_ADDRESS();
        internal ulong keyRSC = 0;
        internal byte[] keyMaterial = new byte[0];

        public uint KeyIndex {
            get { return keyIndex; }
            set { keyIndex = value; }
        }

        public NDIS_802_3_ADDRESS Bssid {
            get { return macAddress; }
            set { macAddress = value; }
        }

        public ulong KeyRSC {
            get { return keyRSC; }
            set { keyRSC = value; }
        }

        public byte[] KeyMaterial {
            get { return keyMaterial; }
            set {
                keyMaterial = value;
                // A null value throws here before anything is stored, so both fields keep their
                // earlier values.
                keyLength = (uint)value.Length;
            }
        }
    }
}
