// PcaLwfDriver.cs

using System;
using VellaTra.Rawether.Adapters;
using VellaTra.Rawether.Exceptions;
using VellaTra.Rawether.IO;


namespace VellaTra.Rawether.Drivers
{
	/// <summary>
	/// Helper class for PcaLwf NDIS 6 lightweight filter driver.
	/// </summary>
	public class PcaLwfDriver : DriverObject
	{
		public PcaLwfDriver()
		{
			adapterObject = new PcaLwfAdapter();
			serviceName = "PcaLwf60";
			driverDescription = "VELLATRA NDIS 6 Lightweight Filter Driver";
			adapterCapabilityFlags = CapabilityFlags.HasAdapters | CapabilityFlags.HasMiniports;
			// Reading IsPresent makes construction throw DriverNotPresent on an unsupported
			// platform. The result itself is not kept.
			bool presentTest = IsPresent;
		}
		public PcaLwfDriver(string serviceName)
		{
			adapterObject = new PcaLwfAdapter(serviceName);
			this.serviceName = serviceName;
			driverDescription = "VELLATRA NDIS 6 Lightweight Filter Driver";
			adapterCapabilityFlags = CapabilityFlags.HasAdapters | CapabilityFlags.HasMiniports;
			bool presentTest = IsPresent;
		}
		public PcaLwfDriver(string serviceName, string description)
		{
			adapterObject = new PcaLwfAdapter(serviceName);
			this.serviceName = serviceName;
			driverDescription = description;
			adapterCapabilityFlags = CapabilityFlags.HasAdapters | CapabilityFlags.HasMiniports;
			bool presentTest = IsPresent;
		}

		/// <summary>
		/// Returns the version of the driver available
		/// </summary>
		public override Version Version
		{
			// The version is fetched from the driver on every read.
			get { return REthApi.GetDriverVersion(serviceName); }
		}

		/// <summary>
		/// Is driver object supported on current platform
		/// </summary>
		public override bool IsPlatformSupported
		{
			get
			{
				PlatformID id = Environment.OSVersion.Platform;
				if( id == PlatformID.Win32NT )
				{
					// Win32NT older than major version 6 is treated as unsupported.
					if( Environment.OSVersion.Version.Major >= 6)
						return true;
					else
						return false;
				}
				else
					return false;
			}
		}


		/// <summary>
		/// Is driver present on machine
		/// </summary>
		public override bool IsPresent
		{
			get
			{
				// An unsupported platform throws rather than returning false, so callers that read
				// IsPresent must handle DriverNotPresent.
				if( !this.IsPlatformSupported )
				{
					Exception innerException =
						new VellaTra.Rawether.Exceptions.PlatformNotSupportedException("Driver not supported on this platform");
					throw new DriverNotPresent("Driver not supported on this platform",
						innerException);
				}
				return REthApi.IsDriverPresent(serviceName);
			}
		}



		/// <summary>
		/// Opens adapter by binding name
		/// </summary>
		/// <param name="adapterName"></param>
		/// <returns>Open adapter object</returns>
		public override AdapterObject OpenAdapter(BindingName adapterName)
		{
			// Each call creates a separate adapter with its own handle, using this driver's
			// service name rather than adapterObject.
			AdapterObject adapter = new PcaLwfAdapter(serviceName);
			adapter.OpenAdapter(adapterName);
			return adapter;
		}

	}
}
