/*
 * Binds the native user-mode library of the driver: it opens and closes the driver's control
 * channel and its adapters, reads the driver version, and queries or sets NDIS OIDs. Both query
 * overloads and the set overload pin their managed buffer and pass it to Request. Request throws
 * AdapterIOException when the native call fails at the I/O level. Otherwise it returns the NDIS
 * status and leaves statuses such as a short buffer for the caller to check. Request takes the
 * native handle from the AdapterObject's adapterHandle, so the adapter must already hold an open
 * handle.
 */
using System;
using System.Runtime.InteropServices;

using VellaTra.Ndis;
using VellaTra.Rawether.Adapters;
using VellaTra.Rawether.Exceptions;


namespace VellaTra.Rawether.IO
{
    /// <summary>
    /// Managed API of the VELLATRA NDIS LWF driver (PcaLwf60), bound to its
    /// user-mode library REthApi.dll. Every call names the driver's service.
    /// </summary>
    internal class REthApi
    {
        /// <summary>
        /// SetLastError lets the Win32 error of a failed call be read later through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("REthApi.dll", EntryPoint = "REth_OpenDriverW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenDriverW(string serviceName);

        [DllImport("REthApi.dll", EntryPoint = "REth_CloseDriver")]
        private static extern bool CloseDriver(IntPtr hDriver);

        [DllImport("REthApi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern unsafe bool REth_GetDriverVersion(string serviceName, UInt32* pVersion);

        [DllImport("REthApi.dll", EntryPoint = "REth_OpenAdapterW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenAdapterW(string serviceName, string deviceName);

        [DllImport("REthApi.dll", EntryPoint = "REth_CloseAdapter")]
        public static extern bool CloseAdapter(IntPtr adapterHandle);

        // Each request returns FALSE on an I/O failure (see GetLastError) and
        // otherwise hands back the NDIS status of the request in pNdisStatus.
        [DllImport("REthApi.dll", SetLastError = true)]
        private static extern unsafe bool REth_QueryInformation(IntPtr adapterHandle, Oid oid, void* informationBuffer, UInt32 informationBufferLength,
                                                                UInt32* bytesWritten, UInt32* bytesNeeded, UInt32* pNdisStatus);
        [DllImport("REthApi.dll", SetLastError = true)]
        private static extern unsafe bool REth_SetInformation(IntPtr adapterHandle, Oid oid, void* informationBuffer, UInt32 informationBufferLength,
                                                              UInt32* bytesRead, UInt32* bytesNeeded, UInt32* pNdisStatus);

        // Wrapper to verify if driver is present
        public static bool IsDriverPresent(string serviceName)
        {
            // Starts as the failure value, so the test below treats an open that returned nothing
            // usable as absent.
            IntPtr hDriver = Win32Api.INVALID_HANDLE_VALUE;

            // A missing DLL or export surfaces as an exception from the call itself, not as a
            // return value.
            try
            {
                // Attempt to open driver
                hDriver = OpenDriverW(serviceName);
            }
            catch (System.Exception ex)
            {
                // Library not present
                throw new DriverNotPresent("Driver is not present", ex);
            }

            // The open calls report failure with INVALID_HANDLE_VALUE, not with a zero handle.
            if (hDriver == Win32Api.INVALID_HANDLE_VALUE)
            {
                throw new DriverNotPresent("Unable to open control channel to driver");
            }

            // The handle is only a probe and is closed at once. The method returns true or throws;
            // it never returns false.
            CloseDriver(hDriver);
            return true;
        }

        public static unsafe Version GetDriverVersion(string serviceName)
        {
            // The four stack slots become major, minor, build and revision, in that order.
            UInt32* version = stackalloc UInt32[4];

            if (!REth_GetDriverVersion(serviceName, version))
            {
                throw new DriverNotPresent("Unable to read the driver version");
            }

            return new Version((int)version[0], (int)version[1], (int)version[2], (int)version[3]);
        }

        public static unsafe uint QueryInformation(AdapterObject adapter, Oid oid, ref byte[] informationBuffer,
                                                   ref uint bytesWritten, ref uint bytesNeeded)
        {
            // A null buffer gives length 0, and fixed on a null array yields a null pointer. Such
            // a query only learns bytesNeeded.
            uint length = informationBuffer == null ? 0 : (uint)informationBuffer.Length;

            fixed (byte* buffer = informationBuffer)
            {
                return Request(adapter, oid, buffer, length, ref bytesWritten, ref bytesNeeded, false);
            }
        }

        /// <summary>
        /// Queries into a uint array: the counts are elements, and a null buffer
        /// answers with the number of elements needed.
        /// </summary>
        public static unsafe uint QueryInformation(AdapterObject adapter, Oid oid, ref uint[] informationBuffer,
                                                   ref uint elementsWritten, ref uint elementsNeeded)
        {
            uint bytesWritten = 0;
            uint bytesNeeded = 0;
            uint status;
            // The native side works in bytes, so the element count is turned into bytes: 3
            // elements make 12 bytes.
            uint length = informationBuffer == null ? 0 : (uint)informationBuffer.Length * sizeof(uint);

            fixed (uint* buffer = informationBuffer)
            {
                status = Request(adapter, oid, buffer, length, ref bytesWritten, ref bytesNeeded, false);
            }

            // Whole elements only: 10 bytes written give 2 elements.
            elementsWritten = bytesWritten / sizeof(uint);
            // Rounds up so a buffer of that many elements is large enough: 10 bytes needed give
            // (10 + 3) / 4 = 3 elements.
            elementsNeeded = (bytesNeeded + sizeof(uint) - 1) / sizeof(uint);
            return status;
        }

        /// <summary>
        /// The length passed is informationBufferLength, not the array length, so a caller can send
        /// only a prefix of the array.
        /// </summary>
        public static unsafe uint SetInformation(AdapterObject adapter, Oid oid, ref byte[] informationBuffer, uint informationBufferLength,
                                                 ref uint bytesRead, ref uint bytesNeeded)
        {
            fixed (byte* buffer = informationBuffer)
            {
                return Request(adapter, oid, buffer, informationBufferLength, ref bytesRead, ref bytesNeeded, true);
            }
        }

        private static unsafe uint Request(AdapterObject adapter, Oid oid, void* buffer, uint length,
                                           ref uint bytesDone, ref uint bytesNeeded, bool set)
        {
            uint ndisStatus = (uint)Status.FAILURE;
            bool success;

            // Pinning the ref arguments lets the native call write the byte counts straight into
            // the caller's variables.
            fixed (uint* done = &bytesDone, needed = &bytesNeeded)
            {
                success = set
                    ? REth_SetInformation(adapter.adapterHandle, oid, buffer, length, done, needed, &ndisStatus)
                    : REth_QueryInformation(adapter.adapterHandle, oid, buffer, length, done, needed, &ndisStatus);
            }

            // The Win32 error must be read right after the call, before another call that sets the
            // last error can overwrite it.
            if (!success)
            {
                throw new AdapterIOException(adapter, (Win32Api.ErrorCode)Marshal.GetLastWin32Error());
            }

            // This is the status the driver gave the request, which need not be a success; it
            // stays FAILURE if the native side never wrote it.
            return ndisStatus;
        }
    }
}
