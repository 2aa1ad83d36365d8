using System;

namespace VellaTra.Ndis {
    /// <summary>
    /// An Ethernet (802.3) MAC address as the NDIS OIDs carry it.
    /// </summary>
    public class NDIS_802_3_ADDRESS {
        /// <summary>
        /// All zeros until filled by a query or a constructor.
        /// </summary>
        internal byte[] addressBuffer = new byte[Ethernet.Constants.AddressLength];

        public NDIS_802_3_ADDRESS() {
        }

        public NDIS_802_3_ADDRESS(byte[] address) : this(address, 0) {
        }

        public NDIS_802_3_ADDRESS(byte[] buffer, int offset) {
            // The bytes are copied, so later changes to the source do not reach this address.
            Buffer.BlockCopy(buffer, offset, addressBuffer, 0, addressBuffer.Length);
        }

        /// <summary>
        /// The six address bytes
        /// </summary>
        public byte[] Address {
            // This returns the internal array itself. Writes through it change the address, and
            // queries fill it in place.
            get { return addressBuffer; }
        }
    }
}
