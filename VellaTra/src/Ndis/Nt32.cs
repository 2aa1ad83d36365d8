namespace VellaTra.Ndis
{
    using System;

    /// <summary>
    /// Defines NDIS function return codes.
    /// </summary>
    public enum Status : uint
    {
        /// <summary>Operation completed successfully.</summary>
        SUCCESS = 0x0,		// Operation completed successfully.

        /// <summary>Pending I/O operation.</summary>
        PENDING = 0x0103,	// I/O request pending.

        /// <summary>
        /// The top two bits of each code give its severity, as in NT status values. Here they are
        /// 00, so these codes count as success, not failure, for any check on the high bits.
        /// </summary>
        NOT_RECOGNIZED = 0x00010001,		// Packet type not recognized.
        NOT_COPIED = 0x00010002,		// Packet was not copied.
        NOT_ACCEPTED = 0x00010003,		// Packet was not accepted.
        CALL_ACTIVE = 0x00010007,		// Call Mgr is already handling a call

        /// <summary>
        /// Severity 01 marks informational indications. These report events and carry no failure.
        /// </summary>
        ONLINE = 0x40010003,		// Status indication; not an error condition.
        RESET_START = 0x40010004,		// Status indication; not an error condition.
        RESET_END = 0x40010005,		// Status indication; not an error condition.
        RING_STATUS = 0x40010006,		// Status indication; not an error condition.
        CLOSED = 0x40010007,		// Status indication; not an error condition.
        WAN_LINE_UP = 0x40010008,		// Status indicates remote side connected to NIC.
        WAN_LINE_DOWN = 0x40010009,		// Status indicates NIC not connected.
        WAN_FRAGMENT = 0x4001000A,		// Status indicates NIC has detected fragment.
        // Obsolete; use NDIS 5.0 Connection-Oriented interface.

        MEDIA_CONNECT = 0x4001000B,		// Status indication; not an error condition.
        MEDIA_DISCONNECT = 0x4001000C,		// Status indication; not an error condition.
        HARDWARE_LINE_UP = 0x4001000D,		// Status indication; not an error condition.
        HARDWARE_LINE_DOWN = 0x4001000E,		// Status indication; not an error condition.
        INTERFACE_UP = 0x4001000F,		// Status indication; not an error condition.
        INTERFACE_DOWN = 0x40010010,		// Status indication; not an error condition.
        MEDIA_BUSY = 0x40010011,		// Status indication; not an error condition.
        MEDIA_SPECIFIC_INDICATION = 0x40010012,		// Status indication; not an error condition.
        LINK_SPEED_CHAN = 0x40010013,	// Status indication; not an error condition.
        WAN_GET_STATS = 0x40010014,		// Status indication; not an error condition.
        WAN_CO_FRAGMENT = 0x40010015,	// Status indicates NIC has detected fragment.
        WAN_CO_LINKPARAMS = 0x40010016,	// Link parameters to adjust to.

        /// <summary>
        /// Severity 10 marks warnings: the call did act, but its result may be incomplete.
        /// </summary>
        NOT_RESETTABLE = 0x80010001,	// Reset request denied.
        SOFT_ERRORS = 0x80010003,		// Nondestructive error condition.
        HARD_ERRORS = 0x80010004,		// Destructive error condition.
        /// <summary>
        /// Unlike the NDIS codes around it, this has facility zero, a general NT value. It is only
        /// a warning, while BUFFER_TOO_SHORT below, with the same meaning, is an error.
        /// </summary>
        BUFFER_OVERFLOW = 0x80000005,	// A buffer is too short; check size.

        /// <summary>
        /// From here on, severity 11 marks errors. These values exceed the int range, which is why
        /// the enum is uint. A signed status from native code needs an unchecked cast to match.
        /// </summary>
        FAILURE = 0xC0000001,	// Unspecified error condition.
        RESOURCES = 0xC000009A,	// Insufficient resource for query/set.
        CLOSING = 0xC0010002,	// Adapter in process of closing.
        BAD_VERSION = 0xC0010004,	// OID or status code not supported by some part of driver stack
        BAD_CHARACTERISTICS = 0xC0010005,	// OID is not supported or some part of driver stack fails to register
        ADAPTER_NOT_FOUND = 0xC0010006,	// No adapter is located with the given adapter binding string.
        OPEN_FAILED = 0xC0010007,	// Adapter is not previously opened by the driver
        DEVICE_FAILED = 0xC0010008,	// Hardware failure; adapter is removed from registry.
        MULTICAST_FULL = 0xC0010009,	// Exceeds multicast address list capacity.
        MULTICAST_EXISTS = 0xC001000A,		// Address to be added was already present.
        MULTICAST_NOT_FOUND = 0xC001000B,		// Address to be removed was not found.
        REQUEST_ABORTED = 0xC001000C,	// Request aborted by a miniport (timeout or hang).
        RESET_IN_PROGRESS = 0xC001000D,	// Indicates that there is a reset in progress.
        CLOSING_INDICATING = 0xC001000E,	// Miniport is in the process of closing this binding.
        /// <summary>
        /// General NT code with facility zero, listed out of numeric order among NDIS codes.
        /// Declaration order here does not change any value.
        /// </summary>
        NOT_SUPPORTED = 0xC00000BB,	// Miniport driver does not support the requested function.
        INVALID_PACKET = 0xC001000F,	// Miniport driver detected an invalid packet.
        OPEN_LIST_FULL = 0xC0010010,	// Adapter is unable to support more simultaneous opens.
        ADAPTER_NOT_READY = 0xC0010011,	// Adapter is not ready to answer requests.
        ADAPTER_NOT_OPEN = 0xC0010012,	// Adapter is not open.
        NOT_INDICATING = 0xC0010013,	// The protocol driver is not indicating receives.
        INVALID_LENGTH = 0xC0010014,	// Driver detected an invalid length.
        INVALID_DATA = 0xC0010015,	// NIC driver detected invalid hardware or other data being passed to it.
        BUFFER_TOO_SHORT = 0xC0010016,	// A buffer is too short; check size.
        INVALID_OID = 0xC0010017,	// The OID is invalid for this NIC or driver configuration.
        ADAPTER_REMOVED = 0xC0010018,	// The adapter is being removed.
        UNSUPPORTED_MEDIA = 0xC0010019,	// MAC does not support the requested media
        GROUP_ADDRESS_IN_USE = 0xC001001A,	// Change in group address failed because it was in use by another user
        FILE_NOT_FOUND = 0xC001001B,	// 16-bit driver support
        ERROR_READING_FILE = 0xC001001C,	// 16-bit driver support
        ALREADY_MAPPED = 0xC001001D,	// 16-bit driver support
        RESOURCE_CONFLICT = 0xC001001E,	// 16-bit driver support
        NO_CABLE = 0xC001001F,	// WAN Bus support
        INVALID_SAP = 0xC0010020,	// WAN Bus support
        SAP_IN_USE = 0xC0010021,	// WAN Bus support
        INVALID_ADDRESS = 0xC0010022,	// MAC address is invalid
        VC_NOT_ACTIVATED = 0xC0010023,	// NDIS 5.0: Connection-oriented; VC is not activated
        DEST_OUT_OF_ORDER = 0xC0010024,	// NDIS 5.0: Connection-oriented; Far-end destination station unreachable
        /// <summary>
        /// Member names appear in ToString and Enum.Parse, so this spelling is what callers print
        /// and parse.
        /// </summary>
        VC_NOT_AVAILABL = 0xC0010025,	// NDIS 5.0: Connection-oriented; No active VCs to process the active request
        CELLRATE_NOT_AVAILABLE = 0xC0010026,	// NDIS 5.0: Connection-oriented; requested QOS cell rate is not available
        INCOMPATABLE_QOS = 0xC0010027,	// NDIS 5.0: Connection-oriented; one or more QOS parameters are incompatable
        AAL_PARAMS_UNSUPPORTED = 0xC0010028,	// NDIS 5.0: Connection-oriented; Miniport does not support AAL params
        NO_ROUTE_TO_DESTINATION = 0xC0010029,	// NDIS 5.0: Far-end destination is unreachable
        UPLOAD_IN_PROGRESS = 0xC001002A,	// The PHY is uploading code
        PAUSED = 0xC001002B,	// The generic physical medium is in a paused state
        TOKEN_RING_OPEN_ERROR = 0xC0011000,	// Open error; Lobe media test failed
        INVALID_DEVICE_REQUEST = 0xC0000010,	// The specified device does not support control command
        NETWORK_UNREACHABLE = 0xC000023C,	// Socket is disconnected, or remote peer could not be reached
    }

    /// <summary>
    /// Wireless partial fixed-length fields.
    /// </summary>
    public struct _NDIS_802_11_VARIABLE_IEs
    {
        /// <summary>
        /// Only the two-byte header of an 802.11 information element is held here. The Length bytes
        /// of element data that follow it, 0 to 255 of them, lie outside this struct.
        /// </summary>
        private byte ElementID;
        private byte Length;           // Number of bytes in the variable IE.
    }
}
