/*
 * Managed mirror of the 802.11 statistics block: a 32-bit Length followed by 23 64-bit counters,
 * laid out sequentially with 8-byte packing so it marshals field for field.
 */
using System;
using System.Runtime.InteropServices;

namespace VellaTra.Ndis {
    /// <summary>
    /// see <see cref="Win32Api.DeviceIoControlRequest.OID_802_11_STATISTICS"/>
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct NDIS_802_11_STATISTICS {
        /// <summary>
        /// With Pack = 8 each ulong aligns to 8 bytes, so 4 padding bytes follow Length: the first
        /// counter sits at offset 8 and the struct totals 8 + 23 × 8 = 192 bytes.
        /// </summary>
        public UInt32 Length;
        public ulong TransmittedFragmentCount;
        public ulong MulticastTransmittedFrameCount;
        public ulong FailedCount;
        public ulong RetryCount;
        public ulong MultipleRetryCount;
        public ulong RTSSuccessCount;
        public ulong RTSFailureCount;
        public ulong ACKFailureCount;
        public ulong FrameDuplicateCount;
        public ulong ReceivedFragmentCount;
        public ulong MulticastReceivedFrameCount;
        public ulong FCSErrorCount;
        public ulong TKIPLocalMICFailures;
        public ulong TKIPICVErrorCount;
        public ulong TKIPCounterMeasuresInvoked;
        public ulong TKIPReplays;
        public ulong CCMPFormatErrors;
        public ulong CCMPReplays;
        public ulong CCMPDecryptErrors;
        public ulong FourWayHandshakeFailures;
        public ulong WEPUndecryptableCount;
        public ulong WEPICVErrorCount;
        public ulong DecryptSuccessCount;
        public ulong DecryptFailureCount;
    };
}
