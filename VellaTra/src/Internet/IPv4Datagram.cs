using System;
using System.Net;
using System.Runtime.InteropServices;

namespace VellaTra.Internet
{
  public class IPv4Datagram : IPDatagram
  {
    public IPv4Datagram(byte [] buffer, int offsetToHeader) :
      base (buffer, offsetToHeader)
    {
      // The header is copied here. Later changes to the buffer show up in CalculateChecksum but
      // not in these properties.
      header = IPv4Header.GetHeader(this.buffer, this.offsetToHeader);
    }

    #region properties
    /// <summary>
    /// Returns the length of the IP header in bytes.
    /// </summary>
    public override int HeaderLength
    {
      // The low four bits count 32-bit words: 0x45 gives 5 * 4 = 20 bytes.
      get { return (header.ip_vhl & 0x0f) * 4; }
    }
    public ushort TotalLength
    {
      // The short cast lets NetworkToHostOrder swap the bytes. The ushort cast keeps lengths above
      // 32767 positive.
      get { return (ushort)IPAddress.NetworkToHostOrder((short)header.ip_len); }
    }
    public override int OffsetToData
    {
      get { return OffsetToHeader + HeaderLength; }
    }
    public override int DataLength
    {
      get { return TotalLength - HeaderLength; }
    }


    /// <summary>
    /// IP Header Version
    /// </summary>
    public override byte Version
    {
      get { return (byte)((header.ip_vhl >> 4) & 0x0f); }
    }
    /// <summary>
    /// IP Header type of service
    /// </summary>
    public byte TypeOfService
    {
      get { return header.ip_tos; }
    }
    public ushort Identifier
    {
      get { return (ushort)IPAddress.NetworkToHostOrder((short)header.ip_id); }
    }
    public override ushort Offset
    {
      // The low 13 bits count 8-byte units, and the top three bits are flags. Example: 0x2003
      // gives 3 * 8 = 24.
      get { return (ushort)((IPAddress.NetworkToHostOrder((short)header.ip_off) & 0x1fff) * 8); }
    }
    public override bool FirstFragment
    {
      // This is also true for an unfragmented datagram.
      get { return Offset == 0; }
    }
    public bool OnlyFragment
    {
      get { if(FirstFragment && LastFragment) { return true; } else return false; }
    }
    public bool DontFragment
    {
      // ip_off still holds the wire bytes. On a little-endian host the first byte, which carries
      // the flags, is the low byte, so 0x40 is DF and 0x20 is MF.
      get { if ((header.ip_off & 0x40) == 0x40) { return true; } else return false; }
    }
    public override bool MoreFragments
    {
      get { if ((header.ip_off & 0x20) == 0x20) { return true; } else return false; }
    }
    public override bool IsFragment
    {
      // The first fragment also has offset 0, so MF is needed to tell it apart from a whole
      // datagram.
      get { return Offset != 0 || MoreFragments; }
    }
    /// <summary>
    /// IP Header time to live
    /// </summary>
    public byte TimeToLive
    {
      get { return header.ip_ttl; }
    }
    /// <summary>
    /// IP Header protocol
    /// </summary>
    public override IPPROTO Protocol
    {
      get { return (IPPROTO)header.ip_p; }
    }
    public ushort Checksum
    {
      get { return (ushort)IPAddress.NetworkToHostOrder((short)header.ip_sum); }
    }


    /// <summary>
    /// Access to the IPv4 source address of the datagram.
    /// </summary>
    /// <remarks>
    /// Use this property to get the source IPv4 address of the datagram.
    /// </remarks>
    public override IPAddressRaw SourceAddress
    {
      get { return new IPAddressRaw(header.ip_src); }
    }
    /// <summary>
    /// Access the IPv4 destination address of the Datagram.
    /// </summary>
    /// <remarks>
    /// Use this property to get the destination IPv4 address of the datagram.
    /// </remarks>
    public override IPAddressRaw DestinationAddress
    {
      get { return new IPAddressRaw(header.ip_dst); }
    }
    public override IPAddressRaw FinalDestinationAddress
    {
      get { return DestinationAddress; }
    }

    /// <summary>
    /// Returns the length of the IP Options field prior to the beginning of
    /// the data field.
    /// </summary>
    public int OptionsLength
    {
         // Example: a length field of 6 gives 24 - 20 = 4 option bytes.
         get { return HeaderLength - 20; }
    }

    #endregion


    #region checksum functions

    /// <summary>
    /// A one's-complement sum of the header words in the buffer, with the stored checksum included;
    /// a correct header gives 0. The sum is byte-order neutral, so the result is in wire byte
    /// order.
    /// </summary>
    public unsafe ushort CalculateChecksum()
    {
		int sum = 0;
		int length = HeaderLength;
      fixed (byte * p = &buffer[OffsetToHeader])
      {
        ushort * temp_p = (ushort*)p;
        while (length > 1)  
        {
          sum += *temp_p++;
          length -= 2;
        }
        if (length > 0)
        {
          sum += *((byte*)temp_p)<<8;
        }

        // Folds twice, because the first fold can carry once more into bit 16.
        sum = (sum>>16) + (sum & 0xffff);
        sum += (sum >> 16);
      }
      return (ushort)~sum;
    }

    /// <summary>
    /// Returns the value the IP checksum field should hold.
    /// An invalid checksum would indicate a bad router or corrupted data.
    /// </summary>
    public ushort ChecksumShouldBe()
    {
      // Adding the stored field back to the complement of a sum that contains it leaves the
      // complement of the other words' sum. That is the correct checksum, turned into host order
      // like Checksum.
      ushort current = CalculateChecksum();
      uint sum = header.ip_sum;
      sum += current; 
      sum = (sum & 0xFFFF) + (sum>>16);
      sum = (sum & 0xFFFF) + (sum>>16);

      return (ushort)IPAddress.NetworkToHostOrder((short)sum);
    }
    #endregion

    #region internal use only
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    internal struct IPv4Header
    {
      internal byte ip_vhl;
      internal byte ip_tos;
      internal ushort ip_len;
      internal ushort ip_id;
      internal ushort ip_off;
      internal byte ip_ttl;
      internal byte ip_p;
      internal ushort ip_sum;
      internal uint ip_src;
      internal uint ip_dst;

      internal static IPv4Header GetHeader(byte [] buffer, int offset)
      {
        return ReadLayout<IPv4Header>(buffer, offset);
      }
    };

    internal IPv4Header header;

    #endregion
  }
}
