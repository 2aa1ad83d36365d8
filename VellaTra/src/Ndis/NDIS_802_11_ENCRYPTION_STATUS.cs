/*
 * Encryption status as 32-bit codes, where the WEP names alias the numbered Encryption names.
 */
using System;

namespace VellaTra.Ndis {
    /// <summary>
    /// Describes the NIC's current <see cref="Win32Api.DeviceIoControlRequest.OID_802_11_ENCRYPTION_STATUS"/> Encryption Status
    /// </summary>
    public enum NDIS_802_11_ENCRYPTION_STATUS : uint {
        /// <summary>
        /// Each alias pair shares one value, so ToString on 0 to 3 may return either name; compare
        /// values, not names.
        /// </summary>
        WEPEnabled = 0x00000000,
        Encryption1Enabled = 0x00000000,
        WEPDisabled = 0x00000001,
        EncryptionDisabled = 0x00000001,
        WEPKeyAbsent = 0x00000002,
        Encryption1KeyAbsent = 0x00000002,
        WEPNotSupported = 0x00000003,
        EncryptionNotSupported = 0x00000003,
        Encryption2Enabled = 0x00000004,
        Encryption2KeyAbsent = 0x00000005,
        Encryption3Enabled = 0x00000006,
        Encryption3KeyAbsent = 0x00000007,
        StatusUnknown = UInt32.MaxValue
    }
}
