/*
 * Declares a second set of P/Invoke bindings into W32N55.dll under W32N_-prefixed export names,
 * covering driver and adapter open and close, version, and Oid-based query and set, plus
 * W32N_IsDriverPresent, which probes the driver by opening and closing its control channel and
 * reports the outcome as a bool.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using VellaTra.Ndis;


namespace VellaTra.Rawether.IO
{
	internal class W32N_API {

		[DllImport("W32N55.dll")]
		public static extern UInt32 W32N_GetLastError();

		[DllImport("W32N55.dll")]
		public static extern IntPtr W32N_OpenProtocolDriver(UInt32 bAutoLoad);

		[DllImport("W32N55.dll")]
		public static extern bool W32N_CloseProtocolDriver(IntPtr hProtocolDriver);

		[DllImport("W32N55.dll")]
		private static extern unsafe bool W32N_GetDriverVersion(void* pREthVersion);

		/// <summary>
		/// MarshalAs picks ANSI for the A variant and UTF-16 for the W variant of the adapter name.
		/// </summary>
		[DllImport("W32N55.dll")]
		public static extern IntPtr W32N_OpenAdapterA([MarshalAs(UnmanagedType.LPStr)] string adapterName);

		[DllImport("W32N55.dll")]
		public static extern IntPtr W32N_OpenAdapterW([MarshalAs(UnmanagedType.LPWStr)]  string adapterName);

		[DllImport("W32N55.dll")]
		public static extern bool W32N_CloseAdapter(IntPtr adapterHandle);

		[DllImport("W32N55.dll", SetLastError=true)]
		private static extern unsafe UInt32 W32N_QueryInformation(IntPtr adapterHandle, Oid oid, void* informationBuffer, UInt32 informationBufferLength,
																  UInt32* bytesWritten, UInt32* bytesNeeded);
        [DllImport("W32N55.dll", SetLastError = true)]
		private static extern unsafe UInt32 W32N_SetInformation(IntPtr adapterHandle, Oid oid, void* informationBuffer, UInt32 informationBufferLength,
																UInt32* bytesRead, UInt32* bytesNeeded);

        // Wrapper to verify if driver is present
        public static bool W32N_IsDriverPresent()
        {
            bool isPresent = false;

            try
            {
                // Attempt to open driver
                IntPtr hVxD = Win32Api.INVALID_HANDLE_VALUE;
                // Tries bAutoLoad zero first and falls back to a nonzero value only when the first
                // open returns INVALID_HANDLE_VALUE.
                hVxD = W32N_OpenProtocolDriver(0);
                if (hVxD == Win32Api.INVALID_HANDLE_VALUE)
                {
                    hVxD = W32N_OpenProtocolDriver(0xFFFFFFFF);
                }
                if (hVxD == Win32Api.INVALID_HANDLE_VALUE)
                {
                    // Unlike MprApi.IsDriverPresent, failure here, including any exception such as
                    // the native library failing to load, is reported as false rather than thrown.
                    isPresent = false;
                }
                else
                {
                    W32N_CloseProtocolDriver(hVxD);
                    isPresent = true;
                }

            }
            catch ( Exception )
            {
                // File not present
                isPresent = false;
            }

            return isPresent;
        }
    }
}
