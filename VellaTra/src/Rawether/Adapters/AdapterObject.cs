using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using VellaTra.Ndis;
using VellaTra.Rawether.Exceptions;

namespace VellaTra.Rawether.Adapters
{
    /// <summary>
    /// Base class to represent an adapter interface. This class defines the
    /// functionality supported by an abstract Adapter repesented by this 
    /// class.
    /// Methods opErations that can be performed on the interface are separated
    /// either into separate classes derived from the VellaTra.Rawether.Core.InterfaceObject
    /// class.  Not all interfaces will support all periferal object types.
    /// </summary>
    public abstract class AdapterObject : IDisposable
    {
        #region Fields And Supporting Types

        /// <summary>
        /// Represents the binding names for the current interface.
        /// </summary>
        internal BindingName adapterName = null;

        /// <summary>
        /// Represents the system defined handle for the interface
        /// </summary>
        internal IntPtr adapterHandle = IO.Win32Api.INVALID_HANDLE_VALUE;

        /// <summary>
        /// The values are single bits so they can be combined. The Can* properties each test one
        /// bit against None.
        /// </summary>
        [Flags]
        public enum CapabilityFlags : uint
        {
            None = 0x00
            ,
            CanQueryInformation = 0x01 << 0
            ,
            CanSetInformation = 0x01 << 1
            ,
            CanSendPackets = 0x01 << 2
            ,
            CanReceivePackets = 0x01 << 3
        }

        /// <summary>
        /// Derived classes set this. Until they do, every Can* property reports false.
        /// </summary>
        protected AdapterObject.CapabilityFlags adapterCapabilityFlags = AdapterObject.CapabilityFlags.None;

        /// <summary>
        /// Encoding used for string transfers
        /// </summary>
        protected Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Maintains next send sequence number
        /// </summary>
        internal ulong nextSendSequenceNumber = 0;

        /// <summary>
        /// Maximum size of a single receive buffer
        /// </summary>
        protected int receiveBufferSize = 64 * 1024;

        /// <summary>
        /// Number of receive buffers outstanding in the driver
        /// </summary>
        protected int numBuffers = 3;

        /// <summary>
        /// Indicates if the receive queue buffers have been allocated
        /// </summary>
        protected bool receiveQueueAllocated = false;

        /// <summary>
        /// Indicates if the receive queue has been started
        /// </summary>
        protected bool receiveQueueStarted = false;

        /// <summary>
        /// Read idle timeout
        /// </summary>
        protected uint idleTimeout = 300;

        /// <summary>
        /// Buffer used for numeric query and set requests
        /// </summary>
        protected byte[] NumericRequestBuffer = new byte[72];

        #endregion Fields And Supporting Types

        #region // ADAPTER DISCOVERY OPERATIONS //

        /// <summary>
        /// Predicate passed to AdapterCollection to filter default results
        /// </summary>
        /// <param name="adapterName"></param>
        /// <returns></returns>
        public abstract bool ListFilter(BindingName adapterName);

        /// <summary>
        /// Opens an interface object.
        /// </summary>
        /// <param name="adapterName">The VellaTra.Rawether.Core.AdapterName that shouold be
        /// opened.</param>
        /// <param name="makeAutoQueries">Used to disable automatic queries on open to
        /// reduce overhead when performance is important.  Performs an automatic query
        /// for ReceiveBufferSize and TickRate that are performance related and a few other
        /// frequently used properties.</param>
        /// <returns></returns>
        public abstract bool OpenAdapter(BindingName adapterName, bool makeAutoQueries);

        /// <summary>
        /// Closes the currently opened interface prior to reopening with
        /// a different interface name.  It is automatically called when the
        /// InterfaceObject is disposed.
        /// </summary>
        public abstract void CloseAdapter();

        /// <summary>
        /// Indicates if an interface object has been opened.
        /// </summary>
        public abstract bool IsOpen { get; }

        /// <summary>
        /// The system wide unique pathname for the interface with the context
        /// of the system used to list interfaces.
        /// </summary>
        public string DeviceName
        {
            // adapterName starts null and nothing in this class assigns it. Until a derived class
            // sets it, this, FriendlyName and ToString throw NullReferenceException.
            get { return adapterName.DeviceName; }
        }

        /// <summary>
        /// A text string description for the interface that may be displayed
        /// in UI elements - Name may not be unique for multiple interface of
        /// the same type.
        /// </summary>
        public string FriendlyName
        {
            get { return adapterName.InstanceName; }
        }

        /// <summary>
        /// Returns the text string Name of the interface.
        /// </summary>
        /// <returns>The text string Name</returns>
        public override string ToString()
        {
            return adapterName.InstanceName;
        }

        /// <summary>
        /// Every query here goes through the virtual byte[] QueryInformation, which throws
        /// CallNotImplementedException unless a derived class overrides it.
        /// </summary>
        protected bool MakeAutomaticQueries()
        {
            // This is generic to 802.x OIDs here
            QueryInformation(Oid.OID_GEN_MAXIMUM_FRAME_SIZE, ref maximumFrameSize, 0);
            // The default overload resets the field to 0 before querying, so a failed query leaves
            // 0 rather than an earlier value.
            QueryInformation(Oid.OID_GEN_MAXIMUM_TOTAL_SIZE, ref maximumTotalSize, 0);

            // On failure this stores (Medium)0, not Medium.Unknown, and the physical-medium query
            // below does the same with (PhysicalMedium)0.
            QueryInformation(ref mediaInUse);
            QueryInformation(ref physicalMedium);

            // Ethertype specific are here
            if (mediaInUse == Medium.Ieee802_3)
            {
                // The address buffer is filled in place and not cleared first, so a failed query
                // can leave an earlier address.
                QueryInformation(Oid.OID_802_3_CURRENT_ADDRESS, ethernetCurrentAddress);
            }

            // This always returns true, and the individual query statuses are discarded.
            return true;
        }

        int maximumFrameSize = 0;
        /// <summary>
        /// Returns the maximum framesize of packets
        /// </summary>
        public int MaximumFrameSize
        {
            get { return maximumFrameSize; }
        }


        int maximumTotalSize = 0;
        /// <summary>
        /// Maximum total media framesize of packets
        /// </summary>
        public int MaximumTotalSize
        {
            get { return maximumTotalSize; }
        }

        Medium mediaInUse = Medium.Unknown;
        /// <summary>
        /// Returns the media currently in use by the adapter
        /// </summary>
        public Medium MediaInUse
        {
            get { return mediaInUse; }
        }

        PhysicalMedium physicalMedium = PhysicalMedium.Unknown;
        /// <summary>
        /// Returns information about the physical medium type
        /// for the adapter.
        /// </summary>
        public PhysicalMedium PhysicalMedium
        {
            get { return physicalMedium; }
        }

        /// <summary>
        /// Returns if the underlying media object is ethertype
        /// </summary>
        public bool IsEthernet
        {
            // Meaningful only after MakeAutomaticQueries has filled mediaInUse.
            get { return mediaInUse == Medium.Ieee802_3; }
        }

        /// <summary>
        /// One instance for the adapter's lifetime. Queries write into its buffer, so references
        /// handed out earlier see later updates.
        /// </summary>
        NDIS_802_3_ADDRESS ethernetCurrentAddress = new NDIS_802_3_ADDRESS();
        ///<summary>
        /// Returns the current mac address for an Ethernet Adapter
        ///</summary>
        public NDIS_802_3_ADDRESS EthernetCurrentAddress
        {
            get { return ethernetCurrentAddress; }
        }

        /// <summary>
        /// Returns the list of adapters available to the system filtered to include
        /// only supported adapters.  Overrides the DiscoveryFilter to return all
        /// network adapters installed.
        /// </summary>
        /// <returns></returns>
        public AdapterCollection GetAdapterCollection()
        {
            // The filter is bound to this instance's ListFilter override, and each enumeration of
            // the collection queries WMI again.
            return new AdapterCollection(new AdapterCollectionFilter(this.ListFilter));
        }

        /// <summary>
        /// Opens the interface for use.
        /// </summary>
        /// <param name="adapterName">VellaTra.Rawether.Core.AdapterName of interface that
        /// should be opened maintaining the performance related automatic queries.</param>
        /// <returns>True if the interface was opened successfully</returns>
        public bool OpenAdapter(BindingName adapterName)
        {
            // Keeps the automatic queries on by default.
            return OpenAdapter(adapterName, true);
        }

        #endregion // ADAPTER DISCOVERY OPERATIONS //

        #region SEND OPERATIONS

        /// <summary>
        /// Indicates if the adapter supports using SendSinglePacket() to send packets
        /// synchronously.
        /// </summary>
        public bool CanSendPackets
        {
            // Flags 0x05 (query and send) & 0x04 gives 0x04, which is not None, so this is true.
            get { return ((adapterCapabilityFlags & AdapterObject.CapabilityFlags.CanSendPackets) != AdapterObject.CapabilityFlags.None); }
        }

        /// <summary>
        /// Synchronous send the packet contained in buffer up to size length.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="size"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual uint SendSinglePacket(byte[] buffer, uint size, uint offset)
        {
            // The base versions only throw. Adapters that send override them.
            throw new CallNotImplementedException("SendPacket not supported on this interface.");
        }

        /// <summary>
        /// Send the packet contained in a raw packet synchronously.
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        public virtual uint SendSinglePacket(RawPacket packet)
        {
            throw new CallNotImplementedException("SendPacket not supported on this interface.");
        }

        /// <summary>
        /// Send the packet contained in BufferSize bytes of Buffer.
        /// </summary>
        /// <param name="Buffer"></param>
        /// <param name="BufferSize"></param>
        /// <returns></returns>
        public uint SendSinglePacket(byte[] buffer, uint size)
        {
            return SendSinglePacket(buffer, size, 0);
        }

        /// <summary>
        /// Send the packet contained in Buffer.
        /// </summary>
        /// <param name="Buffer"></param>
        /// <returns></returns>
        public uint SendSinglePacket(byte[] buffer)
        {
            // Sends the whole array from offset 0. A null buffer throws NullReferenceException
            // from GetLength.
            return SendSinglePacket(buffer, (uint)buffer.GetLength(0), 0);
        }
        #endregion // END SEND OPERATIONS

        #region  RECEIVE OPERATIONS

        /// <summary>
        /// Indicates if a Read/Receive Queue can be set up on the specified adapter.
        /// </summary>
        public bool CanReceivePackets
        {
            get { return ((adapterCapabilityFlags & AdapterObject.CapabilityFlags.CanReceivePackets) != AdapterObject.CapabilityFlags.None); }
        }

        /// <summary>
        /// Gets or sets the maximum size of a read buffer.  The value set for this
        /// must be big enough to receive any packets on this interface.  Values
        /// less than 4K are ignored; set to 64K by default.
        /// </summary>
        public int BufferSize
        {
            get { return receiveBufferSize; }
            set
            {
                // Values below 4096 are dropped silently. Setting 2048 keeps the previous size and
                // raises no error.
                if (value >= (4 * 1024))
                {
                    receiveBufferSize = value;
                }
            }
        }

        /// <summary>
        /// Sets the vital attributes for the receive buffer queue - Must be
        /// called before reading packets from the interface because the
        /// Receive buffer queue operations are driven by automatic BeginGetPacket
        /// calls in the driver layer.
        /// </summary>
        /// <param name="receiveBufferSize">The maximum size of any packet that is
        /// expected</param>
        /// <param name="numBuffers">Number of concurrent packetes to read.</param>
        public void ConfigureReadQueue(int receiveBufferSize, int numBuffers)
        {
            // Once the queue buffers are allocated the call does nothing. Neither value is
            // range-checked here, so the 4K floor of BufferSize does not apply.
            if (!receiveQueueAllocated)
            {
                this.receiveBufferSize = receiveBufferSize;
                this.numBuffers = numBuffers;
            }
        }

        /// <summary>
        /// Returns the number of read buffers that the Receive queue will have
        /// outstanding in the driver at one time.
        /// </summary>
        public int NumberOfBuffers
        {
            get { return numBuffers; }
        }

        /// <summary>
        /// Returns the current Read packet timeout if one is implemented for
        /// the IOControl(packet_set_timeout) interface.  Set with a call to
        /// the SetReadIdleTimeout() method.
        /// </summary>
        public uint ReadIdleTimeout
        {
            // Stays 300 unless a derived SetReadIdleTimeout stores a new value, because the base
            // version does nothing.
            get { return idleTimeout; }
        }

        /// <summary>
        /// Set the idle timeout value for reading packets in us to timeoutUs;
        /// Specify timeout = 0 to return with all packets currently in the
        /// receive socket buffer, if any, or to block on all packet types
        /// (timeout = -1).
        /// </summary>
        /// <param name="readIdleTimeout"></param>
        public virtual void SetReadIdleTimeout(uint readIdleTimeout)
        {
        }

        /// <summary>
        /// Set loopback of undirected packets for Read Packet interfaces.
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public virtual bool EnableLoopback(bool enable)
        {
            throw new CallNotImplementedException("StartReadQueue not supported on this interface.");
        }

        /// <summary>
        /// This is 0 until a derived class stores the counter rate. Converting timestamps before
        /// then divides by zero.
        /// </summary>
        protected ulong tickRate = 0;
        /// <summary>
        /// The number of high resolution performance counts per second.
        /// Used to convert performance timing stamps to actulal usecs.
        /// </summary>
        public ulong PerformanceFrequency
        {
            get { return tickRate; }
        }

        /// <summary>
        /// Sets the BPF install program to be used in kernel filtering. Currently BPF
        /// is only used on the Windows Vista operating system and requires a BPF driver
        /// to be installed. I/O Controls to handle the bpf program are routed to that driver.
        /// </summary>
        /// <param name="bpfProgram"></param>
        /// <returns></returns>
        public virtual bool SetBpfProgram(ulong[] bpfProgram)
        {
            throw new CallNotImplementedException("StartReadQueue not supported on this interface.");
        }

        /// <summary>
        /// Begins receiving readable packets asynchronously and presenting
        /// them from a packet collection of some derived type.  A packet
        /// include via the PacketFilter object for the interface type can offer
        /// filtered results from the queue.
        /// </summary>
        /// <returns></returns>
        public virtual bool StartReadQueue()
        {
            // The read-queue, BPF and loopback calls only throw in the base class, and derived
            // adapters override the ones they support.
            throw new CallNotImplementedException("StartReadQueue not supported on this interface.");
        }


        /// <summary>
        /// Terminates the operation of the PacketCollection used to receive packets
        /// from the interface.  
        /// </summary>
        public virtual bool StopReadQueue()
        {
            throw new CallNotImplementedException("StartReadQueue not supported on this interface.");
        }

        /// <summary>
        /// Begin receiving packets on this interface by filling a buffer
        /// </summary>
        /// <param name="userCallback">Delegate to be called when the read
        /// of a packet is completed.</param>
        /// <param name="userState">A parameter to be available in the 
        /// AsynchResult State property when the call is completed.</param>
        public virtual IAsyncResult BeginGetPacket(AsyncCallback userCallback,
                            object userState)
        {
            throw new CallNotImplementedException("GetPacketCollection not supported on this interface.");
        }

        /// <summary>
        /// Finish receiving packets
        /// </summary>
        /// <param name="AsyncResult"></param>
        /// <returns></returns>
        public virtual RawPacket EndGetPacket(IAsyncResult asyncResult)
        {
            throw new CallNotImplementedException("GetPacketCollection not supported on this interface.");
        }

        /// <summary>
        /// Synchronously receive packets on this interface into a buffer
        /// </summary>
        /// <returns></returns>
        public virtual RawPacket GetPacket()
        {
            throw new CallNotImplementedException("GetPacketCollection not supported on this interface.");
        }
        #endregion //  END RECEIVE OPERATIONS

        #region QUERY INFORMATION

        /// <summary>
        /// Indicates if object supports QueryInformation
        /// </summary>
        public bool CanQueryInformation
        {
            get { return ((adapterCapabilityFlags & AdapterObject.CapabilityFlags.CanQueryInformation) != AdapterObject.CapabilityFlags.None); }
        }

        /// <summary>
        /// Queries information from the interface object.
        /// The caller must provide a pre-allocated buffer that NumericRequstBuffer
        /// in the current VellaTra.Rawether.Interfaces.InterfaceObject; size is determined
        /// by calling with oidData == null.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="uint"/> <see cref="Oid"/> attribute query result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref ushort oidData)
        {
            uint queryStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            // All numeric overloads share NumericRequestBuffer, so two calls running at once on
            // one adapter would read each other's bytes. The value is decoded from offset 0 only
            // on SUCCESS; otherwise oidData keeps what the caller passed.
            queryStatus = QueryInformation(oid, NumericRequestBuffer, ref bytesReturned, ref bytesNeeded);
            if (queryStatus == (uint)Status.SUCCESS)
                oidData = BitConverter.ToUInt16(NumericRequestBuffer, 0);

            return queryStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// The caller must provide a pre-allocated buffer that NumericRequstBuffer
        /// in the current VellaTra.Rawether.Interfaces.InterfaceObject; size is determined
        /// by calling with oidData == null.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="int"/> <see cref="Oid"/> attribute query result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref short oidData)
        {
            uint queryStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            // Same pattern as above, decoding 2 signed bytes.
            queryStatus = QueryInformation(oid, NumericRequestBuffer, ref bytesReturned, ref bytesNeeded);
            if (queryStatus == (uint)Status.SUCCESS)
                oidData = BitConverter.ToInt16(NumericRequestBuffer, 0);

            return queryStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// The caller must provide a pre-allocated buffer that NumericRequstBuffer
        /// in the current VellaTra.Rawether.Interfaces.InterfaceObject; size is determined
        /// by calling with oidData == null.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="uint"/> <see cref="Oid"/> attribute query result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref uint oidData)
        {
            uint queryStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            // Same pattern, decoding 4 bytes. The enum queries further down build on this
            // overload.
            queryStatus = QueryInformation(oid, NumericRequestBuffer, ref bytesReturned, ref bytesNeeded);
            if (queryStatus == (uint)Status.SUCCESS)
                oidData = BitConverter.ToUInt32(NumericRequestBuffer, 0);

            return queryStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// The caller must provide a pre-allocated buffer that NumericRequstBuffer
        /// in the current VellaTra.Rawether.Interfaces.InterfaceObject; size is determined
        /// by calling with oidData == null.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="int"/> <see cref="Oid"/> attribute query result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref int oidData)
        {
            uint queryStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            queryStatus = QueryInformation(oid, NumericRequestBuffer, ref bytesReturned, ref bytesNeeded);
            if (queryStatus == (uint)Status.SUCCESS)
                oidData = BitConverter.ToInt32(NumericRequestBuffer, 0);

            return queryStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// The caller must provide a pre-allocated buffer that NumericRequstBuffer
        /// in the current VellaTra.Rawether.Interfaces.InterfaceObject; size is determined
        /// by calling with oidData == null.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="ulong"/> <see cref="Oid"/> attribute query result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref ulong oidData)
        {
            uint queryStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            // Same pattern, decoding 8 bytes. The buffer is not cleared first, so bytes the driver
            // does not write keep earlier content.
            queryStatus = QueryInformation(oid, NumericRequestBuffer, ref bytesReturned, ref bytesNeeded);
            if (queryStatus == (uint)Status.SUCCESS)
                oidData = BitConverter.ToUInt64(NumericRequestBuffer, 0);

            return queryStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// The caller must provide a pre-allocated buffer that NumericRequstBuffer
        /// in the current VellaTra.Rawether.Interfaces.InterfaceObject; size is determined
        /// by calling with oidData == null.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="int"/> <see cref="Oid"/> attribute query result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref long oidData)
        {
            uint queryStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            queryStatus = QueryInformation(oid, NumericRequestBuffer, ref bytesReturned, ref bytesNeeded);
            if (queryStatus == (uint)Status.SUCCESS)
                oidData = BitConverter.ToInt64(NumericRequestBuffer, 0);

            return queryStatus;
        }


        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="queryResult">The <see cref="string"/> <see cref="Oid"/> attribute query result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, out string queryResult)
        {
            uint queryStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            // may need to increase this - driver will say to
            byte[] stringBuffer = new byte[512];
            Array.Clear(stringBuffer, 0, stringBuffer.GetLength(0));
            // Any exception from the driver call, including CallNotImplementedException from the
            // base class, becomes FAILURE, so this overload never throws for the query itself.
            try
            {
                queryStatus = QueryInformation(oid, stringBuffer, ref bytesReturned, ref bytesNeeded);
            }
            catch
            {
                queryStatus = (uint)Status.FAILURE;
            }

            if (queryStatus == (uint)Status.SUCCESS)
            {
                // Find the terminating NULL
                int nullIndex = Array.IndexOf<Byte>(stringBuffer, 0, 0, stringBuffer.GetLength(0));
                // No zero byte gives -1, and an empty string gives a zero at index 0; both yield
                // "Unknown". "eth" followed by a zero gives nullIndex 3 and decodes 3 bytes.
                if (nullIndex > 0 && nullIndex <= stringBuffer.GetLength(0))
                {
                    // encoding is UTF-8 unless a derived class replaces it.
                    queryResult = encoding.GetString(stringBuffer, 0, nullIndex);
                }
                else
                {
                    queryResult = "Unknown";
                }
            }
            else
            {
                // A failed query and a driver that really returns "Unknown" look the same, so
                // callers must check the returned status.
                queryResult = "Unknown";
            }

            return queryStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="uint"/> <see cref="Oid"/> attribute query result</param>
        /// <param name="defaultData">The default uint result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref ushort oidData, ushort defaultData)
        {
            // The default is written first, and the inner overload overwrites it only on SUCCESS,
            // so a failed query leaves exactly defaultData. The other default overloads below work
            // the same way.
            oidData = defaultData;
            return QueryInformation(oid, ref oidData);
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="int"/> <see cref="Oid"/> attribute query result</param>
        /// <param name="defaultData">The default short result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref short oidData, short defaultData)
        {
            oidData = defaultData;
            return QueryInformation(oid, ref oidData);
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="uint"/> <see cref="Oid"/> attribute query result</param>
        /// <param name="defaultData">The default uint result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref uint oidData, uint defaultData)
        {
            oidData = defaultData;
            return QueryInformation(oid, ref oidData);
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="int"/> <see cref="Oid"/> attribute query result</param>
        /// <param name="defaultData">The default int result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref int oidData, int defaultData)
        {
            oidData = defaultData;
            return QueryInformation(oid, ref oidData);
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="ulong"/> <see cref="Oid"/> attribute query result</param>
        /// <param name="defaultData">The default ulong result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref ulong oidData, ulong defaultData)
        {
            oidData = defaultData;
            return QueryInformation(oid, ref oidData);
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="long"/> <see cref="Oid"/> attribute query result</param>
        /// <param name="defaultData">The default long result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, ref long oidData, long defaultData)
        {
            oidData = defaultData;
            return QueryInformation(oid, ref oidData);
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="queryResult">The <see cref="string"/> <see cref="Oid"/> attribute query result</param>
        /// <param name="defaultResult">The default string result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, out string queryResult, string defaultResult)
        {
            uint queryStatus = (uint)Status.FAILURE;

            queryStatus = QueryInformation(oid, out queryResult);
            if (queryStatus != (uint)Status.SUCCESS)
            {
                // Applies only on failure. A successful query with no usable terminator still
                // returns "Unknown", not defaultResult.
                queryResult = defaultResult;
            }

            return queryStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// The caller must provide a pre-allocated buffer that NumericRequstBuffer
        /// in the current VellaTra.Rawether.Interfaces.InterfaceObject; size is determined
        /// by calling with oidData == null.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="uint[]"/> <see cref="Oid"/> attribute query result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public virtual uint QueryInformation(Oid oid, byte[] informationBuffer, ref uint bytesWritten, ref uint bytesNeeded)
        {
            // Every byte-oriented query helper in this class ends here, so a derived class
            // overrides this one method to enable them all.
            throw new CallNotImplementedException("NDIS Query Information not supported on this interface.");
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="uint[]"/> <see cref="Oid"/> attribute query result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public virtual uint QueryInformation(Oid oid, uint[] informationBuffer, ref uint elementsWritten, ref uint elementsNeeded)
        {
            throw new CallNotImplementedException("NDIS Query Information not supported on this interface.");
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to query.</param>
        /// <param name="oidData">The <see cref="uint[]"/> <see cref="Oid"/> attribute query result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(Oid oid, out uint[] informationBuffer)
        {
            uint queryStatus = (uint)Status.FAILURE;

            uint elementsWritten = 0;
            uint elementsNeeded = 0;
            // The first call passes a null array so the driver reports elementsNeeded. If that
            // probe returns SUCCESS, the method returns with informationBuffer still null.
            informationBuffer = null;

            queryStatus = QueryInformation(oid, informationBuffer, ref elementsWritten, ref elementsNeeded);

            if (queryStatus == (uint)Status.SUCCESS)
            {
                return queryStatus;
            }

            Status nativeQueryStatus = (Status)queryStatus;
            // Retries once, and only when the driver asked for more room and named a nonzero size.
            // Any other failure leaves informationBuffer null.
            if ((nativeQueryStatus == Status.BUFFER_TOO_SHORT || nativeQueryStatus == Status.INVALID_LENGTH) && elementsNeeded != 0)
            {
                // This is sized from the driver's count: elementsNeeded 5 gives a uint[5]. The
                // array is kept even if the second call fails.
                informationBuffer = new uint[elementsNeeded];
                queryStatus = QueryInformation(oid, informationBuffer, ref elementsWritten, ref elementsNeeded);
            }

            return queryStatus;
        }

        #endregion //END QUERY INFORMATION

        #region  SET INFORMATION

        /// <summary>
        /// Indicates if object supports SetInformation
        /// </summary>
        public bool CanSetInformation
        {
            get { return ((adapterCapabilityFlags & AdapterObject.CapabilityFlags.CanSetInformation) != AdapterObject.CapabilityFlags.None); }
        }

        /// <summary>
        /// Sets information from the interface object.  A pre-allocated buffer must be
        /// placed in the NumericRequestBuffer property of the current InterfaceObject
        /// prior to calling with a buffer that is empty (NumericRequestBuffer[0] == 0).
        /// Otherwise the input value of the attribute set is taken from the NumericRequestBuffer
        /// memory on calling for a non-empty buffer (NumericRequestBuffer[0] != 0).
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to set.</param>
        /// <returns>The set <see cref="Status"/></returns>
        public uint SetInformation(Oid oid)
        {
            // This sends a 4-byte zero and overwrites bytes 0-3 of NumericRequestBuffer. Earlier
            // buffer content is not used as the value.
            uint oidData = 0;
            return SetInformation(oid, oidData);
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to set.</param>
        /// <param name="oidData">The <see cref="ushort"/> <see cref="Oid"/> attribute set result</param>
        /// <returns>The set <see cref="Status"/></returns>
        public uint SetInformation(Oid oid, ushort oidData)
        {
            uint oidSetStatus;

            uint bytesRead = 0;
            uint bytesNeeded = 0;

            // Only the first 2 bytes are overwritten, and the length passed matches them, so the
            // rest of the buffer is ignored. The 4- and 8-byte overloads below follow the same
            // rule.
            Buffer.BlockCopy(BitConverter.GetBytes(oidData), 0, NumericRequestBuffer, 0, 2);

            oidSetStatus = SetInformation(oid, NumericRequestBuffer, 2, ref bytesRead, ref bytesNeeded);
            return oidSetStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to set.</param>
        /// <param name="oidData">The <see cref="short"/> <see cref="Oid"/> attribute set result</param>
        /// <returns>The set <see cref="Status"/></returns>
        public uint SetInformation(Oid oid, short oidData)
        {
            uint oidSetStatus;

            uint bytesRead = 0;
            uint bytesNeeded = 0;

            Buffer.BlockCopy(BitConverter.GetBytes(oidData), 0, NumericRequestBuffer, 0, 2);

            oidSetStatus = SetInformation(oid, NumericRequestBuffer, 2, ref bytesRead, ref bytesNeeded);
            return oidSetStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to set.</param>
        /// <param name="oidData">The <see cref="uint"/> <see cref="Oid"/> attribute set result</param>
        /// <returns>The set <see cref="Status"/></returns>
        public uint SetInformation(Oid oid, uint oidData)
        {
            uint oidSetStatus;

            uint bytesRead = 0;
            uint bytesNeeded = 0;

            Buffer.BlockCopy(BitConverter.GetBytes(oidData), 0, NumericRequestBuffer, 0, 4);

            oidSetStatus = SetInformation(oid, NumericRequestBuffer, 4, ref bytesRead, ref bytesNeeded);
            return oidSetStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to set.</param>
        /// <param name="oidData">The <see cref="int"/> <see cref="Oid"/> attribute set result</param>
        /// <returns>The set <see cref="Status"/></returns>
        public uint SetInformation(Oid oid, int oidData)
        {
            uint oidSetStatus;

            uint bytesRead = 0;
            uint bytesNeeded = 0;

            Buffer.BlockCopy(BitConverter.GetBytes(oidData), 0, NumericRequestBuffer, 0, 4);

            oidSetStatus = SetInformation(oid, NumericRequestBuffer, 4, ref bytesRead, ref bytesNeeded);
            return oidSetStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to set.</param>
        /// <param name="oidData">The <see cref="ulong"/> <see cref="Oid"/> attribute set result</param>
        /// <returns>The set <see cref="Status"/></returns>
        public uint SetInformation(Oid oid, ulong oidData)
        {
            uint oidSetStatus;

            uint bytesRead = 0;
            uint bytesNeeded = 0;

            Buffer.BlockCopy(BitConverter.GetBytes(oidData), 0, NumericRequestBuffer, 0, 8);

            oidSetStatus = SetInformation(oid, NumericRequestBuffer, 8, ref bytesRead, ref bytesNeeded);
            return oidSetStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to set.</param>
        /// <param name="oidData">The <see cref="long"/> <see cref="Oid"/> attribute set result</param>
        /// <returns>The set <see cref="Status"/></returns>
        public uint SetInformation(Oid oid, long oidData)
        {
            uint oidSetStatus;

            uint bytesRead = 0;
            uint bytesNeeded = 0;

            Buffer.BlockCopy(BitConverter.GetBytes(oidData), 0, NumericRequestBuffer, 0, 8);

            oidSetStatus = SetInformation(oid, NumericRequestBuffer, 8, ref bytesRead, ref bytesNeeded);
            return oidSetStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oid">The <see cref="Oid"/> to set.</param>
        /// <param name="oidData">The <see cref="uint"/> <see cref="Oid"/> attribute set result</param>
        /// <returns>The set <see cref="Status"/></returns>
        public virtual uint SetInformation(Oid oid, byte[] informationBuffer, uint informationBufferLength, ref uint bytesRead, ref uint bytesNeeded)
        {
            // Every set helper in this class ends here, so a derived class overrides this one
            // method to enable them all.
            throw new CallNotImplementedException("NDIS Set Information not supported on this interface.");
        }

        #endregion  // END SET INFORMATION

        #region COMMON NDIS OIDS

        /// <summary>
        /// Queries current NDIS packet filter for the interface object.
        /// <param name="packetFilter"></param>
        /// </summary>
        /// <returns></returns>
        public uint QueryInformation(ref PacketTypes packetFilter)
        {
            uint queryBuffer = 0;
            uint queryStatus = QueryInformation(Oid.OID_GEN_CURRENT_PACKET_FILTER, ref queryBuffer);

            // queryBuffer is written only on success, so a failed query yields (PacketTypes)0.
            packetFilter = (PacketTypes)queryBuffer;

            return queryStatus;
        }

        /// <summary>
        /// Sets current NDIS packet filter for the interface object.
        /// </summary>
        /// <param name="packetFilter"></param>
        /// <returns></returns>
        public uint SetInformation(PacketTypes packetFilter)
        {
            uint setStatus = SetInformation(Oid.OID_GEN_CURRENT_PACKET_FILTER, (uint)packetFilter);
            return setStatus;
        }

        /// <summary>
        /// Queries current media type in for the interface object.
        /// </summary>
        /// <param name="NdisMedium">VellaTra.Ndis.Media</param>
        /// <returns>Query status</returns>
        public uint QueryInformation(ref Medium ndisMedium)
        {
            uint queryBuffer = 0;
            uint queryStatus = QueryInformation(Oid.OID_GEN_MEDIA_IN_USE, ref queryBuffer);
            // On failure this yields (Medium)0, not Medium.Unknown.
            ndisMedium = (Medium)queryBuffer;
            return queryStatus;
        }

        /// <summary>
        /// Queries the current connecteion status for the adaptere.
        /// </summary>
        /// <param name="connectStatus">VellaTra.Ndisstructures.MediaState</param>
        /// <returns>Query status</returns>
        public uint QueryInformation(ref MediaState connectStatus)
        {
            uint queryBuffer = 0;
            uint queryStatus = QueryInformation(Oid.OID_GEN_MEDIA_CONNECT_STATUS, ref queryBuffer);
            // Unlike the other enum queries, a failure here maps explicitly to MediaState.Unknown.
            if (queryStatus != (uint)Status.SUCCESS)
            {
                connectStatus = MediaState.Unknown;
            }
            else
            {
                connectStatus = (MediaState)queryBuffer;
            }
            return queryStatus;
        }

        /// <summary>
        /// Queries current media type in for the interface object.
        /// </summary>
        /// <param name="NdisMedium">VellaTra.Ndis.Media</param>
        /// <returns>Query status</returns>
        public uint QueryInformation(ref PhysicalMedium physicalMedium)
        {
            uint queryBuffer = 0;
            uint queryStatus = QueryInformation(Oid.OID_GEN_PHYSICAL_MEDIUM, ref queryBuffer);
            // On failure this yields (PhysicalMedium)0, not PhysicalMedium.Unknown.
            physicalMedium = (PhysicalMedium)queryBuffer;
            return queryStatus;
        }

        #endregion // NDIS OIDS

        #region  ETHERNET 802_3 OIDS

        /// <summary>
        /// Queries current packet filter from the interface object.
        /// </summary>
        /// <param name="packetFilter"></param>
        /// <returns></returns>
        public uint QueryInformation(Oid oid, NDIS_802_3_ADDRESS oidData)
        {
            uint queryStatus;

            uint bytesRead = 0;
            uint bytesNeeded = 0;

            // The driver writes straight into the address object's buffer, which is not cleared
            // first, and its full length is the capacity.
            queryStatus = QueryInformation(oid, oidData.addressBuffer,
                                    ref bytesRead, ref bytesNeeded);
            return queryStatus;
        }

        /// <summary>
        /// Queries current packet filter from the interface object.
        /// </summary>
        /// <param name="packetFilter"></param>
        /// <returns></returns>
        public uint SetInformation(Oid oid, NDIS_802_3_ADDRESS oidData)
        {
            uint setStatus;
            uint bytesRead = 0;
            uint bytesNeeded = 0;

            setStatus = SetInformation(oid, oidData.addressBuffer, (uint)oidData.Address.GetLength(0),
                                        ref bytesRead, ref bytesNeeded);
            return setStatus;
        }

        /// <summary>
        /// Queries current multicast address list in the interface object.
        /// </summary>
        /// <param name="packetFilter"></param>
        /// <returns></returns>
        public uint QueryInformation(Oid oid, out NDIS_802_3_ADDRESS[] multicastList)
        {
            // Stays null on any failure.
            multicastList = null;
            uint queryStatus;
            uint bytesRead = 0;
            uint bytesNeeded = 0;

            // initial buffer size for sixteen addresses
            byte[] addressBuffer = new byte[Ethernet.Constants.AddressLength * 16];

            queryStatus = QueryInformation(oid, addressBuffer,
                                    ref bytesRead, ref bytesNeeded);
            Status nativeQueryStatus = (Status)queryStatus;
            // Retries once, with the size the driver asked for.
            if ((nativeQueryStatus == Status.BUFFER_TOO_SHORT || nativeQueryStatus == Status.INVALID_LENGTH) && bytesNeeded != 0)
            {
                addressBuffer = new byte[bytesNeeded];
                queryStatus = QueryInformation(oid, addressBuffer, ref bytesRead, ref bytesNeeded);
            }
            if (queryStatus != (uint)Status.SUCCESS)
            {
                return queryStatus;
            }

            // A partial trailing address is dropped: 20 bytes with 6-byte addresses gives 3
            // entries and 2 ignored bytes.
            uint numAddresses = bytesRead / Ethernet.Constants.AddressLength;
            multicastList = new NDIS_802_3_ADDRESS[numAddresses];
            for (uint index = 0; index < numAddresses; index++)
            {
                multicastList[index] = new NDIS_802_3_ADDRESS(addressBuffer, (int)index * Ethernet.Constants.AddressLength);
            }

            return queryStatus;
        }
        #endregion // ETHERNET OIDS

        #region WIRELESS/80211 OIDS

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_SUPPORTED_RATES"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(NDIS_802_11_SUPPORTED_RATES oidData)
        {
            uint queryStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            // This clears first so rate slots the driver leaves unwritten read as zero. isValid
            // then follows only this call's status.
            Array.Clear(oidData.rateBytes, 0, oidData.rateBytes.GetLength(0));
            queryStatus = QueryInformation(Oid.OID_802_11_SUPPORTED_RATES, oidData.rateBytes, ref bytesReturned, ref bytesNeeded);

            if (queryStatus == (uint)Status.SUCCESS)
            {
                oidData.isValid = true;
            }
            else
            {
                oidData.isValid = false;
            }
            return queryStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_SSID"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(NDIS_802_11_SSID oidData)
        {
            uint queryStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            // Cleared first so a failed or short reply reads back as length 0, an empty SSID.
            Array.Clear(oidData.ssidBytes, 0, oidData.ssidBytes.GetLength(0));

            queryStatus = QueryInformation(Oid.OID_802_11_SSID, oidData.ssidBytes, ref bytesReturned, ref bytesNeeded);
            oidData.queryStatus = queryStatus;

            return queryStatus;
        }

        /// <summary>
        /// Sets information to the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_SSID"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint SetInformation(NDIS_802_11_SSID oidData)
        {
            uint setStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            // All 36 bytes are always sent, and the length prefix tells the driver how many SSID
            // bytes are used.
            setStatus = SetInformation(Oid.OID_802_11_SSID, oidData.ssidBytes,
                                        (uint)oidData.ssidBytes.Length,
                                        ref bytesReturned, ref bytesNeeded);

            return setStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_RSSI"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(NDIS_802_11_RSSI oidData)
        {
            int rssi = 0;
            // Default 0, so a failed query stores RSSI 0.
            uint queryStatus = QueryInformation(Oid.OID_802_11_RSSI, ref rssi, 0);
            oidData.RSSI = rssi;

            return queryStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_INFRASTRUCTURE"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(ref NDIS_802_11_NETWORK_INFRASTRUCTURE mode)
        {
            uint queryBuffer = 0;
            // Uses the uint.MaxValue default, so on failure mode is the cast of 0xFFFFFFFF rather
            // than of 0. Check the returned status before trusting mode.
            uint queryStatus = QueryInformation(Oid.OID_802_11_INFRASTRUCTURE_MODE,
                                                    ref queryBuffer, uint.MaxValue);

            mode = (NDIS_802_11_NETWORK_INFRASTRUCTURE)queryBuffer;
            return queryStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_INFRASTRUCTURE"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint SetInformation(NDIS_802_11_NETWORK_INFRASTRUCTURE oidData)
        {
            uint setStatus = SetInformation(Oid.OID_802_11_INFRASTRUCTURE_MODE,
                                                    (uint)oidData);
            return setStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_NETWORK_TYPE"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(ref NDIS_802_11_NETWORK_TYPE oidData)
        {
            uint queryBuffer = 0;
            // Same uint.MaxValue default as the infrastructure-mode query.
            uint queryStatus = QueryInformation(Oid.OID_802_11_NETWORK_TYPE_IN_USE,
                                                    ref queryBuffer, uint.MaxValue);
            oidData = (NDIS_802_11_NETWORK_TYPE)queryBuffer;
            return queryStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_NETWORK_TYPE"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint SetInformation(NDIS_802_11_NETWORK_TYPE oidData)
        {
            uint setStatus = SetInformation(Oid.OID_802_11_NETWORK_TYPE_IN_USE,
                                                    (uint)oidData);
            return setStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_AUTHENTICATION_MODE"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(ref NDIS_802_11_AUTHENTICATION_MODE oidData)
        {
            uint queryBuffer = 0;
            // Same uint.MaxValue default as the infrastructure-mode query.
            uint queryStatus = QueryInformation(Oid.OID_802_11_AUTHENTICATION_MODE,
                                                        ref queryBuffer, uint.MaxValue);
            oidData = (NDIS_802_11_AUTHENTICATION_MODE)queryBuffer;

            return queryStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_AUTHENTICATION_MODE"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint SetInformation(NDIS_802_11_AUTHENTICATION_MODE oidData)
        {
            uint setStatus = SetInformation(Oid.OID_802_11_AUTHENTICATION_MODE,
                                                    (uint)oidData);
            return setStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_WEP"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint SetInformation(NDIS_802_11_WEP oidData)
        {
            uint setStatus = (uint)Status.FAILURE;

            uint bytesRead = 0;
            uint bytesNeeded = 0;

            // Clearing first means every byte sent is either written below or zero.
            Array.Clear(NumericRequestBuffer, 0,
                                NumericRequestBuffer.Length);

            // The layout is length at 0-3, index at 4-7, key length at 8-11 and key from 12. A
            // 13-byte key gives 25. The buffer holds 72 bytes, so a key above 60 bytes makes the
            // key copy throw ArgumentException.
            uint capacity = 12 + oidData.keyLength;

            Buffer.BlockCopy(BitConverter.GetBytes(capacity), 0,
                            NumericRequestBuffer, 0, 4);

            Buffer.BlockCopy(BitConverter.GetBytes(oidData.keyIndex), 0,
                            NumericRequestBuffer, 4, 4);

            Buffer.BlockCopy(BitConverter.GetBytes(oidData.keyLength), 0,
                            NumericRequestBuffer, 8, 4);

            Buffer.BlockCopy(oidData.keyMaterial, 0,
                            NumericRequestBuffer, 12, (int)oidData.keyLength);

            // Only capacity bytes are sent, not the whole 72-byte buffer.
            setStatus = SetInformation(Oid.OID_802_11_ADD_WEP, NumericRequestBuffer,
                                        capacity, ref bytesRead, ref bytesNeeded);
            return setStatus;
        }


        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_KEY"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint SetInformation(ref NDIS_802_11_KEY oidData)
        {
            uint setStatus = (uint)Status.FAILURE;

            uint bytesRead = 0;
            uint bytesNeeded = 0;

            Array.Clear(NumericRequestBuffer, 0,
                                NumericRequestBuffer.Length);

            // The layout is length 0-3, index 4-7, key length 8-11, BSSID 12-17, RSC 18-25 and key
            // from 26, with no padding. A 32-byte key gives 58, and a key above 46 bytes makes the
            // key copy throw ArgumentException.
            uint capacity = 26 + oidData.keyLength;

            Buffer.BlockCopy(BitConverter.GetBytes(capacity), 0,
                             NumericRequestBuffer, 0, 4);

            Buffer.BlockCopy(BitConverter.GetBytes(oidData.keyIndex), 0,
                             NumericRequestBuffer, 4, 4);

            Buffer.BlockCopy(BitConverter.GetBytes(oidData.keyLength), 0,
                             NumericRequestBuffer, 8, 4);

            // Exactly 6 address bytes are copied.
            Buffer.BlockCopy(oidData.macAddress.addressBuffer, 0,
                             NumericRequestBuffer, 12, 6);

            Buffer.BlockCopy(BitConverter.GetBytes(oidData.keyRSC), 0,
                             NumericRequestBuffer, 18, 8);

            Buffer.BlockCopy(oidData.keyMaterial, 0,
                             NumericRequestBuffer, 26, (int)oidData.keyLength);

            setStatus = SetInformation(Oid.OID_802_11_ADD_KEY, NumericRequestBuffer,
                                        capacity, ref bytesRead, ref bytesNeeded);
            return setStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_ENCRYPTION_STATUS"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(ref NDIS_802_11_ENCRYPTION_STATUS oidData)
        {
            uint queryBuffer = 0;
            // Same uint.MaxValue default as the infrastructure-mode query.
            uint queryStatus = QueryInformation(Oid.OID_802_11_ENCRYPTION_STATUS,
                                                    ref queryBuffer, uint.MaxValue);
            oidData = (NDIS_802_11_ENCRYPTION_STATUS)queryBuffer;
            return queryStatus;
        }

        /// <summary>
        /// Sets information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="NDIS_802_11_ENCRYPTION_STATUS"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint SetInformation(NDIS_802_11_ENCRYPTION_STATUS oidData)
        {
            uint setStatus = SetInformation(Oid.OID_802_11_ENCRYPTION_STATUS,
                                                    (uint)oidData);
            return setStatus;
        }

        /// <summary>
        /// Queries information from the interface object.
        /// </summary>
        /// <param name="oidData">The <see cref="BssidList"/> result</param>
        /// <returns>The query <see cref="Status"/></returns>
        public uint QueryInformation(BssidList oidData)
        {
            uint queryStatus;

            uint bytesReturned = 0;
            uint bytesNeeded = 0;

            // Reset before querying so a failed call never leaves an earlier scan marked valid.
            Array.Clear(oidData.bssidListBuffer, 0,
                        oidData.bssidListBuffer.GetLength(0));
            oidData.isValid = false;

            // Set size to zero
            Buffer.BlockCopy(BitConverter.GetBytes(0), 0,
                            oidData.bssidListBuffer, 0, 4);

            // The whole 64 KB buffer is offered once and there is no retry for a larger list.
            // isValid is set only on SUCCESS.
            queryStatus = QueryInformation(Oid.OID_802_11_BSSID_LIST, oidData.bssidListBuffer,
                                            ref bytesReturned, ref bytesNeeded);
            if (queryStatus == (uint)Status.SUCCESS)
            {
                oidData.isValid = true;
            }

            return queryStatus;
        }



        #endregion // WIRELESS/80211 OIDS

        #region  IO CONTROL OPERATIONS

        /// <summary>
        /// Public accessor for IOControl protected member function. Performs
        /// parameter checking before handing off the information to the
        /// protected function.  Derived classes can implement a custom
        /// IoControl function.
        /// </summary>
        /// <param name="ioControlCode">The IO control code that should be used.</param>
        /// <param name="inBuffer">Pointer to the lpInBuffer parameter that is sent to
        /// the driver on input.</param>
        /// <param name="outBuffer">Pointer to the lpInBuffer parameter that is returned
        /// by the driver.</param>
        /// <param name="bytesReturned">number of bytes returned by the driver.</param>
        /// <returns>True if the probe was successful.</returns>
        public virtual bool IOControl(uint ioControlCode, byte[] inBuffer,
                                    byte[] outBuffer, ref uint bytesReturned)
        {
            // The base version only throws, and derived adapters override it.
            throw new CallNotImplementedException("SendPacket not supported on this interface.");
        }

        #endregion IOCONTROL OPERATIONS

        #region  DISPOSE

        /// <summary>
        /// Protected so that only derived adapters can be constructed.
        /// </summary>
        protected AdapterObject() { }

        private bool disposed = false;

        /// <summary>
        /// Frees native Packet framework objects for the Adapter object
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                }

                // Call Close on the current Packet object instance to release any
                // remaining native Operating System Handles
                if (this.IsOpen)
                {
                    // This also runs from the finalizer, so a CloseAdapter override must not rely
                    // on other managed objects that may already be finalized.
                    this.CloseAdapter();
                }
            }
            // Set after the first call so later Dispose calls do not close the adapter again.
            disposed = true;
        }

        /// <summary>
        /// Disposes of underlying native resources prior to garbage collection
        /// for the Packet object instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is skipped, so CloseAdapter is not run again
            // on the finalizer thread.
            GC.SuppressFinalize(this);
        }

        ~AdapterObject()
        {
            // false marks the finalizer path, where managed resources are not touched.
            Dispose(false);
        }

        #endregion DISPOSE
    }
}
