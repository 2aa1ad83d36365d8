// DriverObject.cs

using System;
using System.Net;
using VellaTra.Rawether.Adapters;
using VellaTra.Rawether.Exceptions;
using VellaTra.Internet;

namespace VellaTra.Rawether.Drivers
{
	/// <summary>
	/// Abstract class for Network Drivers
	/// </summary>
	public abstract class DriverObject
	{
		/// <summary>
		/// Flags are combined, as in the PcaLwfDriver constructors.
		/// </summary>
		[Flags]
		public enum CapabilityFlags : uint
		{
			None = 0,
			HasAdapters = 1,
			HasMiniports = 2
		}

		/// <summary>
		/// Both capability properties stay false until a derived class sets flags.
		/// </summary>
		protected CapabilityFlags adapterCapabilityFlags = CapabilityFlags.None;


		public abstract Version Version { get; }

		public abstract bool IsPlatformSupported { get; }

		public abstract bool IsPresent { get; }

		internal string      serviceName       = "Unknown";
		internal string      driverDescription = "Unknown";

		/// <summary>
		/// Driver's description is the prefix for all bound adapter names
		/// </summary>
		public string      Description 
		{
			get { return driverDescription; }
		}

		public override string ToString()
		{
			return driverDescription;
		}

		/// <summary>
		/// Gets if driver exports miniports to Window's IP Helper
		/// </summary>
		public bool HasMiniports
		{
			get
			{
				if( (adapterCapabilityFlags & CapabilityFlags.HasMiniports) != 0 )
					return true;
				return false;
			}
		}

		/// <summary>
		/// Gets if driver supports use of Adapter objects
		/// </summary>
		public bool HasAdapters
		{
			get
			{
				if( (adapterCapabilityFlags & CapabilityFlags.HasAdapters) != 0)
					return true;
				return false;
			}
		}

		// Holder for adapter instance returned from Windows API
		// OpenAdapter
		protected AdapterObject adapterObject = null;


		protected DriverObject()
		{
		}

		/// <summary>
		/// Gets collection if none closed adapters
		/// </summary>
		/// <returns>Collection of adapter objects</returns>
		public AdapterCollection GetAdapterCollection()
		{
			// This returns null when the driver has no adapters. When the flag is set,
			// adapterObject must be non-null.
			if( HasAdapters )
				return adapterObject.GetAdapterCollection();
			else
				return null;
		}


		/// <summary>
		/// Opens an adapter by Windows binding name
		/// </summary>
		/// <param name="adapterName"></param>
		/// <returns>Open adapter object OR throws OpenAdapterFailedExcption</returns>
		/// <exception cref="OpenAdapterFailedException"></exception>
		public abstract AdapterObject OpenAdapter(BindingName adapterName);


		/// <summary>
		/// Opens an adapter by IP address
		/// </summary>
		/// <param name="ipAddress"></param>
		/// <returns>Open adapter object OR throws OpenAdapterFailedExcption</returns>
		/// <exception cref="OpenAdapterFailedException"></exception>
		public AdapterObject OpenAdapter(IPAddress ipAddress)
		{
			// The first adapter whose address list contains the address wins, and later matches
			// are never examined.
			IPHelper.IPAdapterInfoList adapters = IPHelper.GetAdaptersInfo();
			foreach( IPHelper.IPAdapterInfo adapter in adapters )
			{
				foreach( IPHelper.IPAddressTuple tuple in adapter.IPAddressList)
				{
					if( tuple.Address.Equals(ipAddress) )
					{
						BindingName arg = new
							BindingName(adapter.Description, @"\Device\" +adapter.AdapterName);
						return this.OpenAdapter(arg);
					}
				}
			}
			// This is reached only when no adapter has the address, including when the list is
			// empty.
			throw new OpenAdapterFailedException("Could not locate adapter to open by IP address");
		}


		/// <summary>
		/// Opens adapter by device name
		/// </summary>
		/// <param name="deviceName"></param>
		/// <returns></returns>
		public AdapterObject OpenAdapter(string deviceName)
		{
			// "Unknown" stays as the instance name when the vendor description query fails.
			BindingName arg = new BindingName("Unknown", deviceName); 
			AdapterObject adapter = this.OpenAdapter(arg);
			
			// Update with adapter's instance name  ie.) "D-Link Ethernet Card"
			uint queryStatus = 0;
			string friendlyName;

			queryStatus = adapter.QueryInformation(Ndis.Oid.OID_GEN_VENDOR_DESCRIPTION, out friendlyName);
			// Any status other than SUCCESS leaves the name unchanged without throwing.
			if( queryStatus == (uint)Ndis.Status.SUCCESS)
			{
				adapter.adapterName.InstanceName = friendlyName;
			}

			return adapter;
		}

	}
}
