namespace VellaTra.Ethernet {
	/// <summary>
	/// Various constants used to create Ethernet packets
	/// </summary>
	public class Constants {
		/// <summary>
		/// Length of MAC address
		/// </summary>
		public const int AddressLength = 6;
		/// <summary>
		/// Length of MAC type field
		/// </summary>
		public const int TypeFieldLength = 2;
		/// <summary>
		/// Length of MAC header
		/// </summary>
		public const int HeaderLength = 2 * AddressLength + TypeFieldLength;
		/// <summary>
		/// The minimum packet size
		/// </summary>
		public const int MinimumTotalLength = 60;
		/// <summary>
		/// The maximum packet (frame) size
		/// </summary>
		public const int MaximumTotalLength = 1514;
		/// <summary>
		/// The maximum transmission unit of Ethernet networks
		/// </summary>
		public const int EthernetMTU = 1500;
		/// <summary>
		/// The maximum packet (frame) size for jumbo Ethernet frames
		/// </summary>
		public const int MaximumJumboTotalLength = 9014;
		/// <summary>
		/// The total amount of extra space in a frame for a VLAN tag
		/// </summary>
		public const int VLanTagLength = 4;
	}
}
