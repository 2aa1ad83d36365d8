using System;
using System.Runtime.InteropServices;

namespace VellaTra.Ndis {
    /// <summary>
    /// Do not use this structure. Use NDIS_802_11_WEP class instead
    /// </summary>
    [Obsolete("Do not use this structure. Use NDIS_802_11_WEP class instead")]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct NTDDNDIS_NDIS_802_11_WEP {
        /// <summary>
        /// Any NDIS_802_11_WEP<BR/>
        /// This is the Length of the entire key, including the initialized KeyMaterial.<BR/>
        /// This is NOT the length of KeyLength. Length is KeyLength-12.
        /// </summary>
        public uint Length;               // Length of this structure

        /// <summary>
        /// This is a nested type, not a field, so it adds nothing to the marshalled layout. Its two
        /// flags use the top two bits of a uint.
        /// </summary>
        [Flags]
        public enum KeyFlags : uint {
            /// <summary>
            /// if assigned, the key is transmit key<BR/>
            /// Let say STA is configured with Shared WEP. In the Shared Authentication PDU,<BR/>
            /// after TA (transmit address) field, there is 16-bit unencrypted data indicating the exchange<BR/>
            /// mechanism. (From IEEE (P802.11b/D8.0) 7.3.1.11 Authentication Algorithm Number Field).<BR/>
            /// The decrypted key (content) of this 16-bit data should always be 0. If the response from<BR/>
            /// remote station doesn't have correct content, Zero (re-association) should be stored already!<BR/>
            /// So, should you add WEPKey before sending out the Association Request PDU, please note TRANSMIT_KEY.
            /// </summary>
            TransmitAccessPoint = 0x80000000,

            /// <summary>
            /// if assigned, the key is pair-wise key of transmitter + receiver
            /// </summary>
            PerClient = 0x40000000      
        }        // Flags 

        public uint KeyIndex;
        /// <summary>
        /// Counts only the bytes of KeyMaterial in use, at most 16 here.
        /// </summary>
        public uint KeyLength;          // length of key in bytes
        /// <summary>
        /// Always marshalled as 16 bytes inline under Pack = 1, so the struct is 4 + 4 + 4 + 16 =
        /// 28 bytes whatever KeyLength says. Keys longer than 16 bytes do not fit.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] KeyMaterial;        // variable length depending on above field
    };
}
