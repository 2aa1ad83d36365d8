using System;
using VellaTra.Rawether;

namespace VellaTra.Ethernet {
	/// <summary>
	/// A raw packet that holds an Ethernet frame
	/// </summary>
	[Serializable]
	public class EthernetPacket : RawPacket {
		/// <summary>
		/// Adds nothing to RawPacket; the type only marks the bytes as an Ethernet frame.
		/// </summary>
		public EthernetPacket(byte [] buffer, int offset, int length) : base(buffer, offset, length) {
		}
	}
}
