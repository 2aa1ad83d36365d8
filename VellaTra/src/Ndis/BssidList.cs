using System;

namespace VellaTra.Ndis {
    /// <summary>
    /// The <see cref="Oid.OID_802_11_BSSID_LIST"/> result: a count followed by
    /// NDIS_WLAN_BSSID_EX entries, each as long as its own Length field.
    /// </summary>
    public class BssidList {
        internal byte[] bssidListBuffer = new byte[64 * 1024];
        internal bool isValid = false;

        public bool IsValid {
            get { return isValid; }
        }

        /// <summary>
        /// Number of entries (NumberOfItems)
        /// </summary>
        public int Count {
            // The first 4 bytes hold NumberOfItems. An unqueried list and a failed query both
            // leave them zero, so Count is 0.
            get { return (int)BitConverter.ToUInt32(bssidListBuffer, 0); }
        }

        public BssidListItem this[int index] {
            get {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");

                // Entries start after the 4-byte count, and each one's first uint is its own
                // length. Entry 2 with lengths 120 and 104 before it starts at 4+120+104=228, so
                // each lookup walks index entries.
                int offset = 4;
                for (int i = 0; i < index; i++)
                    offset += (int)BitConverter.ToUInt32(bssidListBuffer, offset);
                return new BssidListItem(bssidListBuffer, offset);
            }
        }
    }
}
