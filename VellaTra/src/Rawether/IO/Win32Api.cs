using System;

namespace VellaTra.Rawether.IO
{
    /// <summary>
    /// Win32 constants and error codes shared by the native driver wrappers.
    /// </summary>
    public class Win32Api
    {
        /// <summary>
        /// Handle value returned by the native open calls on failure
        /// </summary>
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// Win32 error codes (GetLastError) reported by a failed adapter I/O.
        /// </summary>
        public enum ErrorCode : uint
        {
            /// <summary>
            /// These are the Win32 error numbers. An unlisted code still casts into this enum and
            /// prints as its number.
            /// </summary>
            SUCCESS = 0,
            INVALID_FUNCTION = 1,
            FILE_NOT_FOUND = 2,
            ACCESS_DENIED = 5,
            INVALID_HANDLE = 6,
            NOT_ENOUGH_MEMORY = 8,
            GEN_FAILURE = 31,
            NOT_SUPPORTED = 50,
            INVALID_PARAMETER = 87,
            INSUFFICIENT_BUFFER = 122,
            MORE_DATA = 234,
            OPERATION_ABORTED = 995,
            /// <summary>
            /// IO_PENDING marks an overlapped request still in progress, not a completed failure.
            /// </summary>
            IO_PENDING = 997
        }
    }
}
