using System;
using System.Collections;
using System.Management;

namespace VellaTra.Rawether.Adapters
{
    /// <summary>
	/// AdapterCollection.
	/// </summary>
	public class AdapterCollection : IEnumerable
	{
		/// <summary>
		/// A null filter yields every adapter WMI reports.
		/// </summary>
		AdapterCollectionFilter adaptFilter = null;
        
		/// <summary>
		/// Adapter collection constructor.
		/// </summary>
		/// <param name="adaptFilter">Optional filter applied to each adapter</param>
		public AdapterCollection(AdapterCollectionFilter adaptFilter)
		{
			this.adaptFilter = adaptFilter;
		}

		/// <summary>
		/// IEnumerable.GetEnumerator()
		/// </summary>
		/// <returns>An enumerator over the adapters</returns>
		public IEnumerator GetEnumerator()
		{
			// Every enumeration runs a new WMI query. foreach disposes this enumerator through
			// IDisposable, which releases the WMI objects.
			return new AdapterEnumerator(this);
		}

		
        /// <summary>
        /// Adapter enumerator.
        /// </summary>
        private class AdapterEnumerator : IEnumerator, IDisposable
		{
            private AdapterCollection adaptList;
            private BindingName adapterName;
			private ManagementClass mc;
			private ManagementObjectCollection queryresults;
			private ManagementObjectCollection.ManagementObjectEnumerator adaptEnumerator;

			/// <summary>
			/// Enumerator constructor.
			/// </summary>
			/// <param name="adaptList">The collection to enumerate</param>
			public AdapterEnumerator(AdapterCollection adaptList)
			{
				InitEnumerator(adaptList);
			}

            /// <summary>
            /// Initializes the adapter enumerator.
            /// </summary>
            /// <param name="adaptList">The collection to enumerate</param>
            public void InitEnumerator(AdapterCollection adaptList)
			{
				this.adaptList = adaptList;

                // Only these two platforms pick a WMI class. Any other platform throws from here,
                // that is from GetEnumerator.
                PlatformID pOS = Environment.OSVersion.Platform;
                if (pOS == PlatformID.Win32NT)
                {
                    // Windows NT version
                    mc = new ManagementClass(new ManagementScope(@"root\WMI"), new ManagementPath("MSNdis_EnumerateAdapter"), null);
                }
                else if (pOS == PlatformID.Win32Windows)
                {
                    // Windows 95 version
                    mc = new ManagementClass(new ManagementScope(@"root\WMI"), new ManagementPath("NdisEnumerateAdapter"), null);
                }
                else
                {
                    throw new PlatformNotSupportedException("WMI NDIS adapter enumeration not supported on this platform.");
                }

                // The query runs once per enumerator. Reset rewinds these same results and does
                // not query again.
                queryresults = mc.GetInstances();
				adaptEnumerator = queryresults.GetEnumerator();
			}

			/// <summary>
			/// Releases the WMI class, its results and their enumerator.
			/// </summary>
			public void Dispose()
			{
				adaptEnumerator.Dispose();
				queryresults.Dispose();
				mc.Dispose();
			}

			/// <summary>
			/// Resets the enumerator.
			/// </summary>
			public void Reset()
			{
				adaptEnumerator.Reset();
			}

			/// <summary>
			/// Gets the current adapter.
			/// </summary>
			public object Current
			{
				get
				{
					// This is null before the first MoveNext. After MoveNext returns false it
					// still holds the last adapter examined, which the filter may have rejected.
					return adapterName;
				}
			}
			/// <summary>
			/// MoveNext
			/// </summary>
			/// <returns>True if another matching adapter was found</returns>
			public bool MoveNext()
			{
				bool moveResult;
				moveResult = adaptEnumerator.MoveNext(); 

				while (moveResult)
				{
					ManagementBaseObject inst = adaptEnumerator.Current;

                    // Both WMI properties must be present, or ToString throws
                    // NullReferenceException.
                    adapterName = new BindingName(inst.GetPropertyValue("InstanceName").ToString(), inst.GetPropertyValue("DeviceName").ToString());

					// Got one, check filter
					if (adaptList.adaptFilter != null)
					{
						// The filter's answer becomes the loop flag: true stops on this adapter,
						// false goes on to the next.
						moveResult = adaptList.adaptFilter(adapterName);
					}

					// Filter produced Match
					if (moveResult == true)
					{
						break;
					}

					// Next adapter
					moveResult = adaptEnumerator.MoveNext();
				}
				
                // This is false only once the WMI results run out.
                return moveResult;
			}
		}
	}
}
