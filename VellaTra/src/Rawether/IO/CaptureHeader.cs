namespace VellaTra.Rawether.IO
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// PacketCapture.PacketBuffer.PacketHeader structure mirror. Used for marshalling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)] 
    internal struct MPR_PACKET
    {
        /// <summary>
        /// With Pack=1 this header is 24 bytes with no padding, so field order and widths must
        /// match the native layout exactly.
        /// </summary>
        public UInt64 nPacketNumber;            // Incremental packet number.
        public UInt64 TimeReceived;          // Time of reception from capture driver. Equals system time.
        public UInt32 nPacketDataLength;        // Size of the original packet. Can be different from captured portion.
        /// <summary>
        /// When this is 0, the captured length is nPacketDataLength. A 1514-byte packet with 0 here
        /// has all 1514 bytes captured; with 128 here, only the first 128.
        /// </summary>
        public UInt32 nBufferDataLength;        // Size of captured part of packet. 0 means entire packet captured.
    }

    /// <summary>
    /// PacketCapture.PacketBuffer structure mirror. Used by marshalling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)] 
    internal struct MPR_PACKET_BUFFER 
    {
        // 32 bytes beginning of structure reserved for user. Use nUserReserved1 to distinguish
        // packet buffers prepared by different and multiple users.
        // No use is made of these fields by Network Monitor
        public UInt32 nUserReserved1;            // User-reserved. Zero by default (summary prepared by Network Monitor).
        public UInt32 nUserReserved2;            // User-reserved. Zero by default.
        public UInt32 nFutureReserved1;        // Future use, must not use.
        public UInt32 nFutureReserved2;        // Future use, must not use.
        public UInt32 nDriverReserved1;        // For use by monitoring driver, offset to feeder buffer.
        public UInt32 nDriverReserved2;        // For use by monitoring driver, may contain pointer to feeder buffer.
        public UInt32 nDriverReserved3;        // For use by monitoring driver.
        public UInt32 nDriverReserved4;        // For use by monitoring driver.

        /// <summary>
        /// Fields from here on follow the 32 reserved bytes. With Pack=1 the whole structure is 88
        /// bytes, so no field may be added, removed or resized.
        /// </summary>
        public UInt32 Flink;                // Used only when buffers are chained. zero if end of chain. Use Sniffer API to
                                            // get next buffer.
        public UInt32 Blink;                // Used only when buffers are chained. zero if end of chain. Not for normal use.
        /// <summary>
        /// With nBufferTotalSize 65536 and nOffsetNextFreePacket 4096, this is 61440.
        /// </summary>
        public UInt32 nBufferBytesFree;        // Free space in packet. nBufferTotalSize - offset.
        public UInt32 nOffsetNextFreePacket;   // For filling capture buffer only. Offset from beginning of buffer to next
                                               // packet to fill.
        public UInt32 nPacketsWritten;     // Number of packets written.
        public UInt32 nRefCount;           // Debugging use. Checked build only.
        public UInt32 nFutureReserved11;    // Future use, must not use.
        public UInt32 nFutureReserved12;    // Future use, must not use.
        public UInt32 nFutureReserved13;    // Future use, must not use.
        public UInt32 nIOCompleted;         // Non-zero if I/O completed.
        public UInt32 nIOCompletionError;   // Result of I/O operation. NDIS 3.0 status.
        public UInt32 nIOBytesWritten;      // Number of bytes monitor wrote to buffer.
                                            // End of reserved area.
        public UInt32 nBufferTotalSize;     // Total size of buffer.
        /// <summary>
        /// Same width as Status, so the value casts straight to that enum. Codes not named there
        /// still cast, but print as a bare number.
        /// </summary>
        public UInt32 nNdisStatus;          // Returned by PacketDriver.dll
    }
}
