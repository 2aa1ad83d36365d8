using System;

using VellaTra.Ndis;
using VellaTra.Rawether.Exceptions;
using VellaTra.Rawether.IO;

namespace VellaTra.Rawether.Adapters {
	/// <summary>
	/// Derived class for the VELLATRA NDIS LWF adapter
	/// </summary>
	public class PcaLwfAdapter : AdapterObject {
		/// <summary>
		///  Service name of the installed VELLATRA NDIS LWF driver
		/// </summary>
		internal string serviceName;

		/// <summary>
		/// Constructor
		/// </summary>
		public PcaLwfAdapter() {
			// The handle starts out invalid, so IsOpen is false until OpenAdapter succeeds.
			adapterHandle = Win32Api.INVALID_HANDLE_VALUE;

			// This adapter can only query and set information.
			adapterCapabilityFlags =
				CapabilityFlags.CanQueryInformation |
				CapabilityFlags.CanSetInformation;

			// This default matches the service name used by the parameterless PcaLwfDriver
			// constructor.
			serviceName = "PcaLwf60";
		}

		/// <summary>
		/// Constructor with service name
		/// </summary>
		/// <param name="serviceName">Custom Service Name</param>
		public PcaLwfAdapter(
			string serviceName
			) {
			adapterHandle = Win32Api.INVALID_HANDLE_VALUE;

			adapterCapabilityFlags =
				CapabilityFlags.CanQueryInformation |
				CapabilityFlags.CanSetInformation;

			this.serviceName = serviceName;
		}

		/// <summary>
		/// Tests the specified adapter and returns true if it
		/// can be used by the VELLATRA NDIS LWF driver
		/// </summary>
		/// <param name="adapterName">The adapter you want to test</param>
		/// <exception cref="System.PlatformNotSupportedException">bad os</exception>
		public override bool ListFilter(BindingName adapterName) {
			try {
				// The test open skips the automatic queries. Exceptions other than the two caught
				// below pass to the caller.
				OpenAdapter(adapterName, false);
			} catch(OpenAdapterFailedException) {
				return false;
			} catch(Exceptions.PlatformNotSupportedException) {
				return false;
			}

			// A successful test closes the handle again, so listing adapters leaves none open.
			if (IsOpen) {
				CloseAdapter();

				return true;
			} else
				return false;
		}

		/// <summary>
		/// Opens the specified adapter
		/// </summary>
		/// <param name="adapterName">The adapter you want to open</param>
		/// <param name="makeAutoQueries">If true, makes the automatic queries after opening</param>
		/// <exception cref="VellaTra.Rawether.Exceptions.OpenAdapterFailedException">CreateFile error, or bad adapter</exception>
		public override bool OpenAdapter(BindingName adapterName, bool makeAutoQueries) {
			this.adapterName = adapterName;
			// Any earlier handle is closed first, so reopening the same object does not leave the
			// old handle open.
			CloseAdapter();
			adapterHandle = Win32Api.INVALID_HANDLE_VALUE;

			if (Environment.OSVersion.Platform != System.PlatformID.Win32NT)
				throw new System.PlatformNotSupportedException("VELLATRA NDIS LWF driver is not supported on this platform.");

			string devName = adapterName.DeviceName;
			// This strips the first eight characters by length without checking their text. For
			// example, "\Device\{X}" becomes "{X}". A name shorter than the prefix makes Remove
			// throw ArgumentOutOfRangeException.
			devName = devName.Remove(0, "\\DEVICE\\".Length);
			adapterHandle = REthApi.OpenAdapterW(serviceName, devName);
			// IsOpen only compares against INVALID_HANDLE_VALUE, so that value is the only failure
			// the driver call can report here.
			if (!IsOpen)
				throw new OpenAdapterFailedException();

			if (makeAutoQueries) {
				try {
					MakeAutomaticQueries();
				}
				catch (AdapterIOException exclause) {
					// A failed automatic query closes the handle before throwing. The caller never
					// receives a half-opened adapter, and the I/O error is kept as the inner
					// exception.
					CloseAdapter();
				    throw new OpenAdapterFailedException("I/O error while opening adapter",exclause);
				}
			}

			// Every failure path throws, so a return always means the adapter is open.
			return true;
		}

		/// <summary>
		/// Closes the handle to the adapter
		/// </summary>
		public override void CloseAdapter() {
			// Ignore if we're already closed
			if (!IsOpen)
				return;
			
			REthApi.CloseAdapter(adapterHandle);
			// Resetting the handle makes IsOpen false, so a second CloseAdapter returns early.
			adapterHandle = Win32Api.INVALID_HANDLE_VALUE;
		}

		/// <summary>
		/// Is the adapter open and ready to use
		/// </summary>
		public override bool IsOpen {
			get {
				if (adapterHandle == Win32Api.INVALID_HANDLE_VALUE)
					return false;
				else
					return true;
			}
		}

		/// <summary>
		/// Queries for NDIS oid information
		/// </summary>
		/// <param name="oid">The NDIS oid to query</param>
		/// <param name="informationBuffer">The output buffer that gets the oid response</param>
		/// <param name="bytesWritten">The number of bytes written to informationBuffer</param>
		/// <param name="bytesNeeded">If the buffer is too small, this is the required size</param>
		/// <returns>The NTSTATUS response code from QueryInformation</returns>
		/// <exception cref="VellaTra.Rawether.Exceptions.AdapterIOException">DeviceIoControl IO error codes</exception>
		/// <exception cref="VellaTra.Rawether.Exceptions.AdapterHandleInvalidException">The adapter isn't open, you must call OpenAdapter first</exception>
		public override uint QueryInformation(
			Oid oid,
			byte[] informationBuffer,
			ref uint bytesWritten,
			ref uint bytesNeeded
			) {
			// Every I/O call needs an open handle.
			if (!IsOpen)
				throw new AdapterHandleInvalidException();
			return REthApi.QueryInformation(
				this,
				oid,
				ref informationBuffer,
				ref bytesWritten,
				ref bytesNeeded);
		}

		/// <summary>
		/// Queries for NDIS oid information
		/// </summary>
		/// <param name="oid">The NDIS oid to query</param>
		/// <param name="informationBuffer">The buffer containing the oid response</param>
		/// <param name="elementsWritten">The number of uints written to the information buffer</param>
		/// <param name="elementsNeeded">The number of uints needed if informationBuffer is too small</param>
		/// <returns>The NTSTATUS code from QueryInformation</returns>
		/// <exception cref="VellaTra.Rawether.Exceptions.AdapterIOException">DeviceIoControl IO error codes</exception>
		/// <exception cref="VellaTra.Rawether.Exceptions.AdapterHandleInvalidException">The adapter isn't open, you must call OpenAdapter first</exception>
		public override uint QueryInformation(
			Oid oid,
			uint[] informationBuffer,
			ref uint elementsWritten,
			ref uint elementsNeeded
			) {
			if (!IsOpen)
				throw new AdapterHandleInvalidException();
			return REthApi.QueryInformation(
				this,
				oid,
				ref informationBuffer,
				ref elementsWritten,
				ref elementsNeeded);
		}

		/// <summary>
		/// Sets an oid to the specified value
		/// </summary>
		/// <param name="oid">The NDIS oid to set</param>
		/// <param name="informationBuffer">The value to be set to that oid</param>
		/// <param name="informationBufferLength">The number of bytes to use from the information buffer</param>
		/// <param name="bytesRead">The amount of data actually read from the buffer</param>
		/// <param name="bytesNeeded">If the buffer is too small, this is the required size</param>
		/// <returns>The NTSTATUS code from SetInformation</returns>
		/// <exception cref="VellaTra.Rawether.Exceptions.AdapterIOException">DeviceIoControl IO error codes</exception>
		/// <exception cref="VellaTra.Rawether.Exceptions.AdapterHandleInvalidException">The adapter isn't open, you must call OpenAdapter first</exception>
		public override uint SetInformation(
			Oid oid,
			byte[] informationBuffer,
			uint informationBufferLength,
			ref uint bytesRead,
			ref uint bytesNeeded
			) {
			if (!IsOpen)
				throw new AdapterHandleInvalidException();
			return REthApi.SetInformation(
				this,
				oid,
				ref informationBuffer,
				informationBufferLength,
				ref bytesRead,
				ref bytesNeeded);
		}
	}
}
