/*
 * Declares P/Invoke bindings into the native W32N55.dll for opening and closing a protocol driver
 * and its adapters, Oid-based query and set, packet send and read, read timeouts and timestamp
 * settings. A few managed wrappers sit on top: IsDriverPresent probes the driver by opening and
 * closing its control channel, and GetPerformanceFrequency reads the timestamp block the native
 * side fills in. Handles come back as raw IntPtr values that callers hand to the other functions
 * and finally to the matching close call.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Security.Permissions;

using VellaTra.Ndis;
using VellaTra.Rawether.Exceptions;


namespace VellaTra.Rawether.IO
{
    internal class MprApi
    {
        private static ManualResetEvent sendWaitEvent = null;
        private static Overlapped sendOvlp = null;
        private static unsafe NativeOverlapped* sendNativeOvlp = null;

        /// <summary>
        /// Reads the library's own last-error value, separate from the Win32 last error that
        /// SetLastError = true captures on the declarations that set it.
        /// </summary>
        [DllImport("W32N55.dll")]
        public static extern UInt32 W32N_GetLastError();

        [DllImport("W32N55.dll", EntryPoint = "MPR_OpenProtocolDriver")]
        public static extern IntPtr OpenProtocolDriver(UInt32 bAutoLoad);

        [DllImport("W32N55.dll", EntryPoint = "MPR_CloseProtocolDriver")]
        public static extern bool CloseProtocolDriver(IntPtr hProtocolDriver);

        [DllImport("W32N55.dll", EntryPoint = "MPR_GetDriverVersion")]
        private static extern unsafe bool MPR_GetDriverVersion(void* pREthVersion);

        /// <summary>
        /// The A and W variants differ only in how the adapter name is marshaled: ANSI for
        /// OpenAdapterA, UTF-16 for OpenAdapterW.
        /// </summary>
        [DllImport("W32N55.dll", EntryPoint = "MPR_OpenAdapterA", CharSet=CharSet.Ansi)]
        public static extern IntPtr OpenAdapterA(string adapterName);

        [DllImport("W32N55.dll", EntryPoint = "MPR_OpenAdapterW", CharSet=CharSet.Unicode)]
        public static extern IntPtr OpenAdapterW(string adapterName);

        [DllImport("W32N55.dll", EntryPoint = "MPR_CloseAdapter")]
        public static extern bool CloseAdapter(IntPtr adapterHandle);

        /// <summary>
        /// The managed name differs from the exported one given by EntryPoint; the pointers let the
        /// caller pass a fixed buffer plus out-counts of bytes written and bytes needed.
        /// </summary>
        [DllImport("W32N55.dll", EntryPoint = "REthP_QueryInformation", SetLastError = true)]
        private static extern unsafe UInt32 MPR_QueryInformation(IntPtr adapterHandle, Oid oid, void* informationBuffer,
                                                                 UInt32 informationBufferLength, UInt32* bytesWritten, UInt32* bytesNeeded);
        [DllImport("W32N55.dll", EntryPoint = "REthP_SetInformation", SetLastError = true)]
        private static extern unsafe UInt32 MPR_SetInformation(IntPtr adapterHandle, Oid oid, void* informationBuffer,
                                                               UInt32 informationBufferLength, UInt32* bytesRead, UInt32* bytesNeeded);
        [DllImport("W32N55.dll", EntryPoint = "W32N_SendSinglePacket", SetLastError = true)]
        internal static extern unsafe UInt32 MPR_SendSinglePacket(IntPtr adapterHandle, void* buffer, UInt32 size, void* ov);

        [DllImport("W32N55.dll", EntryPoint = "MPR_ReadPacketBuffer", SetLastError = true)]
        internal static extern unsafe UInt32 ReadPacketBuffer(HandleRef hndRef, void* pMPRBuffer, UInt32* bytesReturned, void* ov, byte bSync);

        [DllImport("W32N55.dll", EntryPoint = "MPR_ReadPacketBufferEx", SetLastError = true)]
        internal static extern unsafe bool ReadPacketBufferEx(HandleRef hndRef, void* pMPRBuffer, UInt32* bytesReturned, void* ov, IOCompletionCallback completion);

        /// <summary>
        /// Single-argument completion signature used by ReadPacketBufferExVxD; as with any delegate
        /// passed to native code, the caller must keep it referenced while the native side may
        /// still invoke it.
        /// </summary>
        [Serializable]
        [CLSCompliant(false)]
        public unsafe delegate void IOCompletionCallbackVxD(NativeOverlapped* pOVERLAP);

        /// <summary>
        /// Binds the same native entry point as ReadPacketBufferEx but marshals the callback as
        /// IOCompletionCallbackVxD instead of the three-argument
        /// System.Threading.IOCompletionCallback.
        /// </summary>
        [DllImport("W32N55.dll", EntryPoint = "MPR_ReadPacketBufferEx", SetLastError = true)]
        internal static extern unsafe bool ReadPacketBufferExVxD(HandleRef hndRef, void* pMPRBuffer, UInt32* bytesReturned, void* ov,
                                                                 IOCompletionCallbackVxD completion);

        [DllImport("W32N55.dll", EntryPoint = "MPR_CancelReadPacketBuffer", SetLastError = true)]
        internal static extern unsafe UInt32 CancelReadPacketBuffer(IntPtr adapterHandle, void* pMPRBuffer);

        [DllImport("W32N55.dll", EntryPoint = "MPR_SetReadTimeout", SetLastError = true)]
        internal static extern bool SetReadTimeout(IntPtr adapterHandle, uint timeout);

        [DllImport("W32N55.dll", SetLastError = true)]
        private static extern unsafe bool W32N_DisableLoopback(IntPtr adapterHandle, UInt32 offset, UInt32 length, void* addressBuffer);

        [DllImport("W32N55.dll", EntryPoint = "W32N_SetTimestampResolution", SetLastError = true)]
        private static extern bool MPR_SetTimestampResolution(IntPtr adapterHandle, byte bHiResTimestamp);

        /// <summary>
        /// Fields sit at fixed byte offsets with no alignment padding, so Timestamp starts at byte
        /// 2 and Frequency at byte 10, giving 18 bytes that W32N_GetTimestampInformation writes
        /// through a pointer.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        internal struct PCANDIS_TIMESTAMP_INFO
        {
            [FieldOffset(0)]
            public byte bHiResTimestamp;
            [FieldOffset(1)]
            public byte bIsWindowsNT;
            [FieldOffset(2)]
            public UInt64 Timestamp;
            [FieldOffset(10)]
            public UInt64 Frequency;
        };

        [DllImport("W32N55.dll", SetLastError = true)]
        private static extern unsafe bool W32N_GetTimestampInformation(IntPtr adapterHandle, PCANDIS_TIMESTAMP_INFO *pTimestampInfo);

        [DllImport("W32N55.dll", SetLastError = true)]
        private static extern unsafe bool W32N_SetBPFProgram(IntPtr adapterHandle, void* bpfProgram, UInt32 bpfProgramLength);

        // Wrapper to verify if driver is present
        public static bool IsDriverPresent()
        {
            bool isPresent = false;

            try
            {
                // Attempt to open driver
                IntPtr hVxD = Win32Api.INVALID_HANDLE_VALUE;
                // First opens with bAutoLoad zero; only if that yields INVALID_HANDLE_VALUE does
                // it retry with a nonzero bAutoLoad.
                hVxD = OpenProtocolDriver(0);
                if (hVxD == Win32Api.INVALID_HANDLE_VALUE)
                {
                    hVxD = OpenProtocolDriver(0xFFFFFFFF);
                }
                if (hVxD == Win32Api.INVALID_HANDLE_VALUE)
                {
                    isPresent = false;
                    // This throw is caught by the catch below, so a missing driver surfaces as a
                    // DriverNotPresent wrapping this one; the method therefore either returns true
                    // or throws.
                    throw new DriverNotPresent("Unable to open control channel to driver");
                }
                else
                {
                    CloseProtocolDriver(hVxD);

                    isPresent = true;
                }

            }
            catch ( System.Exception ex)
            {
                // File not present
                isPresent = false;
                throw new DriverNotPresent("Driver is not present", ex);
            }

            return isPresent;
        }

        internal static bool SetTimestampResolution(IntPtr adapterHandle, bool highResolution)
        {
            // The native call takes a byte flag, so true maps to 1 and false to 0.
            return MPR_SetTimestampResolution(adapterHandle, (highResolution ? (byte)1 : (byte)0));
        }

        public static unsafe UInt64 GetPerformanceFrequency(IntPtr adapterHandle)
        {
            PCANDIS_TIMESTAMP_INFO timestampInfo = new PCANDIS_TIMESTAMP_INFO();
            bool success = false;

            timestampInfo.Timestamp = 0;
            timestampInfo.Frequency = 0;

            // Passes the address of the local struct; as a stack value it needs no pinning for the
            // call.
            success = W32N_GetTimestampInformation(adapterHandle, &timestampInfo);
            if (!success)
            {
                // Zero doubles as the failure result, so a caller dividing timestamps by this
                // frequency has to check for it first.
                return 0;
            }

            return timestampInfo.Frequency;
        }
    }
}
