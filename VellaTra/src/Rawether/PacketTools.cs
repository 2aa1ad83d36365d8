/*
 * Helpers around RawPacket: a hex dump formatter for byte ranges, a BinaryWriter and a
 * BinaryReader over a packet that add Ethernet and IP address writes and reads plus byte-order
 * helpers, and a serializable holder that rebuilds a RawPacket or EthernetPacket from stored
 * fields. BinaryWriter and BinaryReader use little-endian order, so big-endian header fields are
 * passed through HostToNetOrder or NetToHostOrder around the calls.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Permissions;
using VellaTra.Ndis;

namespace VellaTra.Rawether
{
		public class HexDump
		{
			/// <summary>
			/// Only the Unicode Control category counts as unprintable; every other category prints
			/// as is.
			/// </summary>
			public static bool CharIsPrintable(char c)
			{
				UnicodeCategory uc = Char.GetUnicodeCategory(c);
				if (uc == UnicodeCategory.Control)
					return false;
				return true;
			}
			public static char ByteToPrintableChar(byte b)
			{
				// Convert.ToChar gives the char with the same code as the byte, so 0x00–0x1F and
				// 0x7F–0x9F are control characters and become '.'.
				char c = Convert.ToChar(b);
				if (CharIsPrintable(c))
					return c;
				return '.';
			}
			/// <summary>
			/// Each output line shows a four-digit hex counter starting at firstNumber, then 16
			/// bytes in two groups of eight split by " :", then the same 16 as characters. A length
			/// of 0 or less gives an empty string.
			/// </summary>
			public static string ToString(byte [] buffer, int startIndex, int length, int firstNumber)
			{
				StringWriter sw = new StringWriter();
				while (length > 0)
				{
					sw.Write("{0:X4} ",firstNumber);
					int i = 0;
					for (;i<8;i++)
					{
						// length - i > 0 marks bytes still in range. Columns past the end get
						// three spaces, or '.' in the character column, so lines stay aligned;
						// with length 20 the second line shows 4 bytes and 12 blanks.
						if (length-i > 0)
						{
							sw.Write(" {0:X2}",buffer[i+startIndex]);
						}
						else
						{
							sw.Write("   ");
						}
					}
					sw.Write(" :");
					for (i=8;i < 16;i++)
					{
						if (length-i > 0)
						{
							sw.Write(" {0:X2}",buffer[i+startIndex]);
						}
						else
						{
							sw.Write("   ");
						}
					}
					sw.Write("    ");

					for (i=0;i < 16;i++)
					{
						if (length-i > 0)
						{
							sw.Write(ByteToPrintableChar(buffer[i+startIndex]));
						}
						else
						{
							sw.Write('.');
						}
					}
					sw.WriteLine();
					// The count, label and index advance together by one 16-byte line.
					length -= 16;
					firstNumber += 16;
					startIndex += 16;
				}
				return sw.ToString();
			}
			/// <summary>
			/// Numbers the first line from 0.
			/// </summary>
			public static string ToString(byte [] buffer, int startIndex, int length)
			{
				return ToString(buffer,startIndex,length,0);
			}
		}

    public class PacketWriter : BinaryWriter
    {
    	/// <summary>
    	/// The packet is the stream written to, so the base constructor needs RawPacket to be a
    	/// Stream.
    	/// </summary>
    	public PacketWriter(RawPacket packet) : base(packet)
      {
      }
      public virtual void Write(NDIS_802_3_ADDRESS macAddress)
      {
        Write(macAddress.addressBuffer);
      }
      public virtual void Write(VellaTra.Internet.IPAddressRaw ipAddress)
      {
        base.Write (ipAddress.GetAddressBytes());
      }

      /// <summary>
      /// Swaps the bytes on little-endian hosts; apply before Write to fields that must be
      /// big-endian on the wire.
      /// </summary>
      public static short HostToNetOrder(short host)
      {
        return IPAddress.HostToNetworkOrder(host);
      }
      public static int HostToNetOrder(int host)
      {
        return IPAddress.HostToNetworkOrder(host);
      }
      public static long HostToNetOrder(long host)
      {
        return IPAddress.HostToNetworkOrder(host);
      }
      public static ushort HostToNetOrder(ushort host)
      {
        // Unsigned overloads cast through the signed type of the same size, keeping the bits, so
        // 0x1234 becomes 0x3412 on a little-endian host.
        return (ushort)IPAddress.HostToNetworkOrder((short)host);
      }
      public static uint HostToNetOrder(uint host)
      {
        return (uint)IPAddress.HostToNetworkOrder((int)host);
      }
      public static ulong HostToNetOrder(ulong host)
      {
        return (ulong)IPAddress.HostToNetworkOrder((long)host);
      }
    }

    public class PacketReader : BinaryReader
    {
      public PacketReader(RawPacket packet) : base(packet)
      {
      }
      public virtual VellaTra.Ndis.NDIS_802_3_ADDRESS ReadEthernetAddress()
      {
        // Reads exactly the Ethernet address length in bytes from the current position.
        return new VellaTra.Ndis.NDIS_802_3_ADDRESS(ReadBytes(VellaTra.Ethernet.Constants.AddressLength));
      }
      public virtual VellaTra.Internet.IPAddressRaw ReadIPv4Address()
      {
        // Reads four bytes as a little-endian UInt32 and hands that value to IPAddressRaw
        // unchanged.
        return new VellaTra.Internet.IPAddressRaw(ReadUInt32());
      }
      public virtual VellaTra.Internet.IPAddressRaw ReadIPv6Address()
      {
        // An IPv6 address is taken as its 16 raw bytes.
        return new VellaTra.Internet.IPAddressRaw(ReadBytes(16));
      }
      public static short NetToHostOrder(short network)
      {
        return IPAddress.NetworkToHostOrder(network);
      }
      public static int NetToHostOrder(int network)
      {
        return IPAddress.NetworkToHostOrder(network);
      }
      public static long NetToHostOrder(long network)
      {
        return IPAddress.NetworkToHostOrder(network);
      }
      public static ushort NetToHostOrder(ushort network)
      {
        return (ushort)IPAddress.NetworkToHostOrder((short)network);
      }
      public static uint NetToHostOrder(uint network)
      {
        return (uint)IPAddress.NetworkToHostOrder((int)network);
      }
      public static ulong NetToHostOrder(ulong network)
      {
        return (ulong)IPAddress.NetworkToHostOrder((long)network);
      }

    }

    /// <summary>
    /// Carries a packet's capture fields across serialization. The protected constructor restores
    /// them by name from SerializationInfo, and the Get methods rebuild a packet object from them.
    /// </summary>
    [Serializable]
    public class PacketHelper : ISerializable
    {
      internal RawPacket.InformationFlags flags;
      internal UInt64 sequenceNumber;
      internal UInt64 timestampAsTicks;
      internal UInt64 tickRate;
      internal Int32 totalLength;
      internal Byte [] buffer;

      protected PacketHelper(SerializationInfo info, StreamingContext context) 
      {
        // The flags are stored as a UInt64 and cast back to the enum.
        flags = (RawPacket.InformationFlags)info.GetUInt64("flags");
        sequenceNumber = info.GetUInt64("sequenceNumber");
        timestampAsTicks = info.GetUInt64("timestampAsTicks");
        tickRate = info.GetUInt64("tickRate");
        totalLength = info.GetInt32("totalLength");
        buffer = (byte []) info.GetValue("buffer",typeof(byte []));
      }

      public RawPacket GetPacket()
      {
        // The rebuilt packet spans the buffer from offset 0 for totalLength bytes, and the capture
        // metadata is copied onto it field by field.
        RawPacket rp = new RawPacket(buffer,0,totalLength);
        rp.flags = flags;
        rp.sequenceNumber = sequenceNumber;
        rp.timestampAsTicks = timestampAsTicks;
        rp.tickRate = tickRate;
        return rp;
      }
      public VellaTra.Ethernet.EthernetPacket GetEthernetPacket()
      {
        // Same rebuild as GetPacket, but the result is an EthernetPacket.
        VellaTra.Ethernet.EthernetPacket ep = 
          new VellaTra.Ethernet.EthernetPacket(buffer,0,totalLength);
        ep.flags = flags;
        ep.sequenceNumber = sequenceNumber;
        ep.timestampAsTicks = timestampAsTicks;
        ep.tickRate = tickRate;
        return ep;
      }

      [SecurityPermission(SecurityAction.Demand,SerializationFormatter=true)]
      public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
      {
      }

    }
}
