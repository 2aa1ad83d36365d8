/*
 * Holds a 36-byte NDIS SSID block: a 4-byte length followed by a 32-byte field, in the byte order
 * BitConverter uses.
 */
using System;
using System.Text;

namespace VellaTra.Ndis {
    /// <summary>
    /// The <see cref="Oid.OID_802_11_SSID"/> value: a length and up to 32 SSID bytes.
    /// </summary>
    public class NDIS_802_11_SSID {
        /// <summary>
        /// The fixed 36 bytes are what the block copy reads and what the setter writes, whatever
        /// the length of the SSID.
        /// </summary>
        internal byte[] ssidBytes = new byte[4 + 32];
        internal uint queryStatus = (uint)Status.FAILURE;

        public NDIS_802_11_SSID() {
        }

        internal NDIS_802_11_SSID(byte[] buffer, int offset) {
            Buffer.BlockCopy(buffer, offset, ssidBytes, 0, ssidBytes.Length);
        }

        /// <summary>
        /// The SSID as text
        /// </summary>
        public string Ssid {
            // The stored length must be at most 32, or the read would run past the array.
            get { return Encoding.UTF8.GetString(ssidBytes, 4, (int)BitConverter.ToUInt32(ssidBytes, 0)); }
            set {
                byte[] ssid = Encoding.UTF8.GetBytes(value);
                // Clearing first zeroes the bytes of a longer old SSID. Setting "lab" after "home"
                // gives 3, "lab" and 29 zero bytes, with no 'e' left over.
                Array.Clear(ssidBytes, 0, ssidBytes.Length);
                Buffer.BlockCopy(BitConverter.GetBytes((uint)ssid.Length), 0, ssidBytes, 0, 4);
                // A value longer than 32 UTF-8 bytes makes this copy throw, after the length and
                // the cleared bytes have already been written.
                Buffer.BlockCopy(ssid, 0, ssidBytes, 4, ssid.Length);
            }
        }
    }
}
