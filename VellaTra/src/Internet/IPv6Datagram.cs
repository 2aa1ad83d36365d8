/*
 * Parses an IPv6 datagram in place over a captured byte buffer. The constructor reads the fixed
 * 40-byte header, then walks the chain of extension headers and records each one, in order, as an
 * ExtensionHeader subclass along with their summed length. Properties work out payload size, data
 * offset, upper-layer protocol, fragment state and final destination by scanning that list, so
 * each of them depends on the walk having finished in the constructor. The nested header classes
 * read their own small layouts at their offsets in the same shared buffer. Two text methods render
 * the source and destination addresses with the longest zero run collapsed.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;


namespace VellaTra.Internet
{
  public class IPv6Datagram : IPDatagram
  {
    public IPv6Datagram(byte [] buffer, int offsetToHeader) :
      base (buffer, offsetToHeader)
    {
      header = IPv6Header.GetHeader(this.buffer, this.offsetToHeader);
      // Must run here, after the fixed header is read, because DataLength, OffsetToData, Protocol,
      // the fragment properties and FinalDestinationAddress all read extensionHeaders and
      // extensionHeaderLength, which stay empty and zero until this walk is done.
      ParseExtensionHeader();
    }

    #region virtual property implementations

    /// <summary>
    /// Covers only the fixed header; extension headers are counted separately in
    /// extensionHeaderLength, which OffsetToData adds on top.
    /// </summary>
    public override int HeaderLength
    {
      get { return HEADER_LENGTH; }
    }

    public override byte Version
    {
      get 
      { 
        // ip6_flow holds version, traffic class and flow label in network order, so it is turned
        // to host order before the 4-bit field at position 28 is taken.
        uint flow = (uint)IPAddress.NetworkToHostOrder((int)header.ip6_flow);
        return (byte)BitExtractor.BitExtract(
          flow, IP6_FLOW_VERSION_POSITION, IP6_FLOW_VERSION_LENGTH); 
      }
    }
    public override VellaTra.Internet.IPAddressRaw SourceAddress
    {
      get { return new IPAddressRaw(header.ip6_src); }
    }
    /// <summary>
    /// Builds the source address as eight colon-separated groups of four uppercase hex digits,
    /// writing the longest zero run as a double colon; with no zero group the run is empty and all
    /// eight groups print.
    /// </summary>
    public string SAText()
    {
        StringBuilder sb = new StringBuilder();
        int zeroStart, zeroEnd;
        LongestZeroRun(header.ip6_src, out zeroStart, out zeroEnd);
        for (int i = 0; i < 16; i += 2)
        {
            // Groups inside the zero run print nothing and only the first writes colons: "::" at
            // the very start, otherwise a single ":" because the previous group already appended
            // its separator, and the continue skips this group's own separator.
            if (i >= zeroStart && i < zeroEnd)
            {
                if (i == zeroStart)
                    sb.AppendFormat(i == 0 ? "::" : ":");
                continue;
            }
            else
            {
                sb.AppendFormat("{0:X2}{1:X2}",
                    header.ip6_src[i], header.ip6_src[i + 1]);
            }
            // No separator follows the last group at byte 14.
            if (i < 14)
                sb.AppendFormat(":");
        }

        return sb.ToString();
    }
    public override VellaTra.Internet.IPAddressRaw DestinationAddress
    {
      get { return new IPAddressRaw(header.ip6_dst); }
    }

    /// <summary>
    /// Same rendering as SAText applied to the destination bytes; an all-zero address comes out as
    /// "::".
    /// </summary>
    public string DAText()
    {
        StringBuilder sb = new StringBuilder();
        int zeroStart, zeroEnd;
        LongestZeroRun(header.ip6_dst, out zeroStart, out zeroEnd);
        for (int i = 0; i < 16; i += 2)
        {
            if (i >= zeroStart && i < zeroEnd)
            {
                if (i == zeroStart)
                    sb.AppendFormat(i == 0 ? "::" : ":");
                continue;
            }
            else
            {
                sb.AppendFormat("{0:X2}{1:X2}",
                    header.ip6_dst[i], header.ip6_dst[i + 1]);
            }
            if (i < 14)
                sb.AppendFormat(":");
        }

        return sb.ToString();
    }

    // The longest run of zero groups, the first of equal runs, as the byte
    // offsets [start, end) that an address text writes as one double colon
    private static void LongestZeroRun(byte [] address, out int start, out int end)
    {
        start = end = 0;
        // runStart moves past each non-zero group, so i + 2 - runStart is the byte length of the
        // zero run ending at group i, and the strict comparison keeps the earlier of equal runs.
        // Example: groups 1,0,0,2,0,0,0,3 first give [2,6), then [8,14), so the text is
        // 0001:0000:0000:0002::0003.
        for (int i = 0, runStart = 0; i < 16; i += 2)
        {
            if (address[i] != 0 || address[i + 1] != 0)
                runStart = i + 2;
            else if (i + 2 - runStart > end - start)
            {
                start = runStart;
                end = i + 2;
            }
        }
    }

    public override int DataLength
    {
      // The payload length counts the extension headers too, so their summed length is subtracted;
      // this can throw through PayloadLength when the length field is zero.
      get { return PayloadLength - extensionHeaderLength;}
    }
    public override IPAddressRaw FinalDestinationAddress
    {
      get 
      { 
        // Only the first routing header is consulted. If segments remain, the last address listed
        // in it is taken as where the datagram ends up; with none left the destination field is
        // returned.
        foreach (ExtensionHeader eh in extensionHeaders)
        {
          if (eh.ThisHeaderType != IPPROTO.IPPROTO_ROUTING)
            continue;
          RoutingHeader rh = (RoutingHeader)eh;
          if (rh.SegmentsLeft == 0)
            return DestinationAddress;
          else
            return rh.LastRouteAddress;
        }
        // No routing header, just return the destination address
        return DestinationAddress;
      }
    }
    public override bool FirstFragment
    {
      // A datagram without a fragment header is not a first fragment here; this is true only when
      // a fragment header is present and its offset is 0.
      get { return IsFragment && Offset == 0; }
    }
    public uint FlowLabel
    {
      get 
      { 
        uint flow = (uint)IPAddress.NetworkToHostOrder((int)header.ip6_flow);
        // The flow label is the 20-bit field at position 0 of the host-order flow word.
        return BitExtractor.BitExtract(flow,0,20);
      }
    }

    public byte HopLimit
    {
      get { return header.ip6_hlim; }
    }
    public override bool IsFragment
    {
      get
      {
        // A fragment header anywhere in the chain marks the datagram as a fragment, even with
        // offset 0 and the more-fragments flag clear.
        foreach (ExtensionHeader eh in extensionHeaders)
        {
          if (eh.ThisHeaderType == IPPROTO.IPPROTO_FRAGMENT)
            return true;
        }
        return false;
      }
    }
    public override bool MoreFragments
    {
      get 
      {
        foreach (ExtensionHeader eh in extensionHeaders)
        {
          if (eh.ThisHeaderType != IPPROTO.IPPROTO_FRAGMENT)
            continue;
          FragmentHeader fh = (FragmentHeader)eh;
          // Reads the 16-bit offset/flags word two bytes into the first fragment header straight
          // from the buffer, converts it to host order and takes the bit at position 0 as the
          // more-fragments flag.
          return BitExtractor.BitExtract(
            (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(fh.Buffer, fh.OffsetToExtension + 2)),0,1) == 1;
        }
        return false;
      }
    }
    public override ushort Offset
    {
      get 
      {
        // Offset in bytes from the first fragment header; 0 when there is none.
        foreach (ExtensionHeader eh in extensionHeaders)
        {
          if (eh.ThisHeaderType != IPPROTO.IPPROTO_FRAGMENT)
            continue;
          FragmentHeader fh = (FragmentHeader)eh;
          return fh.FragmentOffset;
        }
        return 0;
      }
    }
    public override int OffsetToData
    {
      get 
      {
        // Data begins after the fixed 40 bytes and every parsed extension header.
        return OffsetToHeader + HeaderLength + extensionHeaderLength;
      }
    }
    public int PayloadLength
    {
      get 
      { 
        // A non-zero length field is used after byte-order conversion. Zero means the length lives
        // in a JumboPayload option of the hop-by-hop header.
        if (header.ip6_plen > 0)
          return (ushort)IPAddress.NetworkToHostOrder((short)header.ip6_plen); 
        foreach (ExtensionHeader eh in extensionHeaders)
        {
          if (eh.ThisHeaderType != IPPROTO.IPPROTO_HOPBYHOP)
            continue;
          HopByHopHeader hh = (HopByHopHeader)eh;
          foreach (HopByHopHeader.HopByHopOption ho in hh.HopOptions)
          {
            if (ho.OptionType != 
                HopByHopHeader.HopByHopOption.OptionTypes.JumboPayload)
              continue;
            // The option data is a 4-byte big-endian length. Values of 2^31 or more cannot fit the
            // int result and are rejected.
            uint plen = 
              (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(ho.OptionData,0));
            if (plen >= 0x80000000)
              throw new ApplicationException("JumboPayload length limited to < 2GB");
            return (int)plen;
          }
  
          // Only the first hop-by-hop header is searched; if it lacks the option, the getter
          // throws instead of looking further.
          throw new ProtocolException(
              IPPROTO.IPPROTO_HOPBYHOP,
              "JumboPayload option missing from Hop-by-Hop extension header");
        }

        // A zero length field with no hop-by-hop header in the chain is reported as a protocol
        // error.
        throw new ProtocolException(
          IPPROTO.IPPROTO_IPV6,
          "Hop-By-Hop extension header missing when PayloadLength = 0");
      }
    }
    public override IPPROTO Protocol
    {
      get 
      {
        // If there are no extension headers, then the protocolt header
        // is right there in the header
        if (extensionHeaders.Count == 0)
          return header.ip6_nxt;
        
        // There are extension headers, so we need to find the last one.
        ExtensionHeader eh = 
          (ExtensionHeader)extensionHeaders[extensionHeaders.Count-1];
        // The last header's NextHeader names what follows the chain. After an ESP header this is
        // IPPROTO_NONE.
        return eh.NextHeader;
      }
    }
    public byte TrafficClass
    {
      get 
      { 
        uint flow = (uint)IPAddress.NetworkToHostOrder((int)header.ip6_flow); 
        // Traffic class is the 8-bit field at position 20 of the host-order flow word, between
        // version and flow label.
        return (byte)BitExtractor.BitExtract(
          flow, IP6_FLOW_TRAFFIC_CLASS_POSITION, IP6_FLOW_TRAFFIC_CLASS_LENGTH);
      }
    }

    #endregion

    private void ParseExtensionHeader()
    {
      // The chain starts right after the fixed 40-byte header. Each header's NextHeader names the
      // type of the one after it, and the loop runs only while that type is one of the six
      // extension kinds, stopping at the first other protocol.
      int nextHeaderOffset = OffsetToHeader + HeaderLength;
      for (
        IPPROTO protocol = header.ip6_nxt;
        protocol == IPPROTO.IPPROTO_HOPBYHOP ||
        protocol == IPPROTO.IPPROTO_ROUTING ||
        protocol == IPPROTO.IPPROTO_FRAGMENT ||
        protocol == IPPROTO.IPPROTO_ESP ||
        protocol == IPPROTO.IPPROTO_AUTH ||
        protocol == IPPROTO.IPPROTO_DSTOPTS;
        )
      {
        ExtensionHeader eh = null;

        // The cases match the six types in the loop condition, so eh is always set by the time it
        // is used below.
        switch (protocol)
        {
          case IPPROTO.IPPROTO_HOPBYHOP:
            eh = new HopByHopHeader(
              GetBuffer(), nextHeaderOffset);
            break;
          case IPPROTO.IPPROTO_ROUTING:
            eh = new RoutingHeader(
              GetBuffer(), nextHeaderOffset);
            break;
          case IPPROTO.IPPROTO_FRAGMENT:
            eh = new FragmentHeader(
              GetBuffer(), nextHeaderOffset);
            break;
          case IPPROTO.IPPROTO_ESP:
            eh = new ESPHeader(
              GetBuffer(), nextHeaderOffset);
            break;
          case IPPROTO.IPPROTO_AUTH:
            eh = new AuthenticationHeader(
              GetBuffer(), nextHeaderOffset);
            break;
          case IPPROTO.IPPROTO_DSTOPTS:
            eh = new DestinationOptHeader(
              GetBuffer(), nextHeaderOffset);
            break;
        }

        // Update our offsets
        nextHeaderOffset += eh.HeaderLength;
        // Each header moves the offset on by its own length, and the running total feeds
        // DataLength and OffsetToData.
        extensionHeaderLength += eh.HeaderLength;
        // ESP reports IPPROTO_NONE and claims the rest of the buffer, so it always ends the walk.
        protocol = eh.NextHeader;

        // Add the header to the list
        extensionHeaders.Add(eh);
      }
    }

    #region extension headers

    /// <summary>
    /// Common base for parsed extension headers. Each holds the shared datagram buffer and its own
    /// start offset, and subclasses report their byte length, the next header type and their own
    /// type, which the parse loop and datagram properties use to walk and filter the list.
    /// </summary>
    public abstract class ExtensionHeader
    {

      internal byte [] buffer = null;
      internal int offsetToExtension = 0;
      internal ExtensionHeader(byte [] Buffer, int OffsetToExtension)
      {
        buffer = Buffer;
        offsetToExtension = OffsetToExtension;
      }

      public abstract int HeaderLength { get; }
      public abstract IPPROTO NextHeader { get; }
      public abstract IPPROTO ThisHeaderType { get; }

      public byte [] Buffer
      {
        get { return buffer; }
      }
      public int OffsetToExtension
      {
        get { return offsetToExtension; }
      }
    }

    public class HopByHopHeader : ExtensionHeader
    {
      [StructLayout(LayoutKind.Sequential, Pack=1)]
      private class HopByHopLayout
      {
        /// <summary>
        /// NextHeader is typed IPPROTO but stands for the one-byte next-header field, as ip6_nxt
        /// does in the fixed header, so this layout covers the two-byte prefix.
        /// </summary>
        public IPPROTO NextHeader = 
          IPPROTO.IPPROTO_HOPBYHOP;
        public byte ExtensionLength = 0;
        internal static HopByHopLayout GetHeader(byte [] buffer, int offset)
        {
          return ReadLayout<HopByHopLayout>(buffer, offset);
        }
      };

      /// <summary>
      /// A view of one option at an offset in the shared buffer; its properties read the buffer
      /// again on each access.
      /// </summary>
      public class HopByHopOption
      {
        public enum OptionTypes
        {
          Pad1 = 0,
          PadN = 1,
          JumboPayload = 2,
          RouterAlert = 5
        };
        public enum UnrecognizedOptionDispositions
        {
          Skip = 0,
          SilentlyDiscard = 1,
          DiscardWithMsgIfUnicastMulticast = 2,
          DiscardWithMsgIfNoMulticast = 3
        }

        private byte [] buffer;
        private int offsetToOption;

        internal HopByHopOption(byte[] Buffer, int OffsetToOption)
        {
          buffer = Buffer;
          offsetToOption = OffsetToOption;
        }

        public byte [] OptionData
        {
          get 
          {
            byte [] optionData = new byte[0];
            // Pad1 has no length or data byte, and PadN with length byte 0 has no data, so both
            // give an empty array. Otherwise the bytes after the two-byte type/length prefix are
            // copied out.
            if (OptionType == HopByHopOption.OptionTypes.Pad1 ||
              (OptionType == HopByHopOption.OptionTypes.PadN && OptionLength == 2))
              return optionData;
            optionData = new byte[OptionLength - 2];
            System.Buffer.BlockCopy(buffer, offsetToOption + 2, optionData, 0, OptionLength - 2);
            return optionData;
          }
        }
        public bool OptionDataCanChange
        {
          get 
          { 
            // Bit 5 of the option type byte flags data that may change en route.
            return (BitExtractor.BitExtract(
              buffer[offsetToOption], HOP_BY_HOP_OPTION_DATA_CAN_CHANGE_POSITION, 
              HOP_BY_HOP_OPTION_DATA_CAN_CHANGE_LENGTH) == 1); 
          }
        }
        public UnrecognizedOptionDispositions OptionDisposition
        {
          get 
          { 
            // The two bits at position 6 of the type byte select what to do with an unrecognized
            // option.
            return (UnrecognizedOptionDispositions)
              BitExtractor.BitExtract(buffer[offsetToOption],
                HOP_BY_HOP_OPTION_UNRECOGNIZED_OPTION_DISPOSITION_POSITION,
                HOP_BY_HOP_OPTION_UNRECOGNIZED_OPTION_DISPOSITION_LENGTH); 
          }
        }
        public byte OptionLength
        {
          get 
          { 
            // Whole option size in bytes: 1 for Pad1, otherwise the length byte plus the two
            // prefix bytes. A JumboPayload whose length byte is 4 gives 6.
            if (OptionType == OptionTypes.Pad1)
              return 1;
            return (byte)(buffer[offsetToOption+1] + 2); 
          }
        }

        public OptionTypes OptionType
        {
          get 
          {
            // Only the 5 bits at position 0 form the type, so the action and change bits in the
            // same byte do not affect comparisons with OptionTypes.
            return (OptionTypes)
              BitExtractor.BitExtract(buffer[offsetToOption],
              HOP_BY_HOP_OPTION_OPTION_TYPE_POSITION,
              HOP_BY_HOP_OPTION_OPTION_TYPE_LENGTH);
          }
        }
      }

      private HopByHopLayout ExtHeader = null;
      private ArrayList hopOptions = new ArrayList();

      internal HopByHopHeader(byte[] Buffer, int OffsetToExtension) :
        base(Buffer, OffsetToExtension)
      {
        ExtHeader = HopByHopLayout.GetHeader(Buffer, OffsetToExtension);
        ParseHopOptions();
      }

      public override int HeaderLength
      {
        // The length field counts 8-byte units beyond the first: 0 gives 8 bytes, 1 gives 16.
        get { return (ExtHeader.ExtensionLength + 1) * 8; }
      }
      public ArrayList HopOptions
      {
        get { return hopOptions; }
      }
      public override IPPROTO
        NextHeader
      {
        get { return ExtHeader.NextHeader; }
      }
      public override IPPROTO
        ThisHeaderType
      {
        get { return IPPROTO.IPPROTO_HOPBYHOP; }
      }

      private void ParseHopOptions()
      {
        // Options fill the header after its two-byte prefix. Each one advances by its own size
        // until the remaining length reaches 0 or below, so an 8-byte header holding a 6-byte
        // JumboPayload yields one option.
        int length = HeaderLength - 2;
        int offsetToOption = OffsetToExtension + 2;
        while (length > 0)
        {
          HopByHopOption hbho = 
            new HopByHopOption(Buffer, offsetToOption);
          length -= hbho.OptionLength;
          offsetToOption += hbho.OptionLength;
          hopOptions.Add(hbho);
        }
      }
    }
    public class DestinationOptHeader : ExtensionHeader
    {
      /// <summary>
      /// Same two-byte prefix as hop-by-hop; the options inside are not parsed, only the length and
      /// next header are used.
      /// </summary>
      [StructLayout(LayoutKind.Sequential, Pack=1)]
      private class DestinationOptLayout
      {
        public IPPROTO NextHeader = 
          IPPROTO.IPPROTO_HOPBYHOP;
        public byte ExtensionLength = 0;
        internal static DestinationOptLayout GetHeader(byte [] buffer, int offset)
        {
          return ReadLayout<DestinationOptLayout>(buffer, offset);
        }
      };

      private DestinationOptLayout ExtHeader = null;

      internal DestinationOptHeader(byte[] Buffer, int OffsetToExtension) :
        base(Buffer, OffsetToExtension)
      {
        ExtHeader = DestinationOptLayout.GetHeader(Buffer, OffsetToExtension);
      }

      public override int HeaderLength
      {
        get { return (ExtHeader.ExtensionLength + 1) * 8; }
      }
      public override IPPROTO
        NextHeader
      {
        get { return ExtHeader.NextHeader; }
      }
      public override IPPROTO
        ThisHeaderType
      {
        get 
        { return IPPROTO.IPPROTO_DSTOPTS; }
      }
    }
    public class RoutingHeader : ExtensionHeader
    {
      [StructLayout(LayoutKind.Sequential, Pack=1)]
      private class RoutingLayout
      {
        public IPPROTO NextHeader = 
          IPPROTO.IPPROTO_HOPBYHOP;
        public byte ExtensionLength = 0;
        public byte RoutingType = 0;
        public byte SegmentsLeft = 0;
        internal static RoutingLayout GetHeader(byte [] buffer, int offset)
        {
          return ReadLayout<RoutingLayout>(buffer, offset);
        }
      };

      private RoutingLayout ExtHeader = null;

      internal RoutingHeader(byte[] Buffer, int OffsetToExtension) :
        base(Buffer, OffsetToExtension)
      {
        ExtHeader = RoutingLayout.GetHeader(Buffer, OffsetToExtension);
      }

      public override int HeaderLength
      {
        get { return (ExtHeader.ExtensionLength + 1) * 8; }
      }
      public IPAddressRaw LastRouteAddress
      {
        get 
        {
          // The sum is computed as long so that an address offset beyond int range throws instead
          // of wrapping.
          if (((long)OffsetToExtension) + 8 + (uint)((NumberOfRoutes-1) * 16) >=
            0x80000000)
            throw new ApplicationException(
              "Data for last route address is unreachable");
          // Addresses follow the 8-byte routing prefix in 16-byte slots. With ExtensionLength 4
          // the header is 40 bytes, NumberOfRoutes is 2 and the last address starts 24 bytes in.
          return
            new IPAddressRaw(Buffer, OffsetToExtension + 8 +
            ((NumberOfRoutes-1)*16), 16); 
        }
      }
      public int NumberOfRoutes
      {
        get { return (HeaderLength - 8) / 16; }
      }
      public override IPPROTO
        NextHeader
      {
        get { return ExtHeader.NextHeader; }
      }
      public byte SegmentsLeft
      {
        get { return ExtHeader.SegmentsLeft; }
      }
      public override IPPROTO
        ThisHeaderType
      {
        get 
          { return IPPROTO.IPPROTO_ROUTING; }
      }
    }
    public class FragmentHeader : ExtensionHeader
    {
      [StructLayout(LayoutKind.Sequential, Pack=1)]
      private class FragmentLayout
      {
        public IPPROTO NextHeader=
          IPPROTO.IPPROTO_HOPBYHOP;
        public byte Reserved = 0;
        public ushort FragmentOffset = 0;
        public uint Identification = 0;
        internal static FragmentLayout GetHeader(byte [] buffer, int offset)
        {
          return ReadLayout<FragmentLayout>(buffer, offset);
        }
      };

      private FragmentLayout ExtHeader = null;

      internal FragmentHeader(byte[] Buffer, int OffsetToExtension) :
        base(Buffer, OffsetToExtension)
      {
        ExtHeader = FragmentLayout.GetHeader(Buffer, OffsetToExtension);
      }

      public ushort FragmentOffset 
      {
        get 
        { 
          // The 13-bit field at position 3 of the host-order word counts 8-byte units, so a field
          // value of 33 gives 264.
          return (ushort)((
            BitExtractor.BitExtract(
              (ushort)IPAddress.NetworkToHostOrder((short)ExtHeader.FragmentOffset),
            FRAGMENT_EXT_HEADER_FRAGMENT_OFFSET_POSITION,
            FRAGMENT_EXT_HEADER_FRAGMENT_OFFSET_LENGTH)) * 8);
        }
      }

      public override int HeaderLength
      {
        // The fragment header has a fixed 8-byte size with no length field.
        get { return 8; }
      }
      public override IPPROTO
        NextHeader
      {
        get { return ExtHeader.NextHeader; }
      }
      public override IPPROTO
        ThisHeaderType
      {
        get 
        { return IPPROTO.IPPROTO_FRAGMENT; }
      }
    }
    public class AuthenticationHeader : ExtensionHeader
    {
      [StructLayout(LayoutKind.Sequential, Pack=1)]
      private class AuthenticationLayout
      {
        public IPPROTO NextHeader = 
          IPPROTO.IPPROTO_HOPBYHOP;
        public byte PayloadLength = 0;
        public ushort Reserved = 0;
        public uint SPI = 0;
        public uint SequenceNumber = 0;
        internal static AuthenticationLayout GetHeader(byte [] buffer, int offset)
        {
          return ReadLayout<AuthenticationLayout>(buffer, offset);
        }
      };

      private AuthenticationLayout ExtHeader = null;
      internal AuthenticationHeader(byte[] Buffer, int OffsetToExtension) :
        base(Buffer, OffsetToExtension)
      {
        ExtHeader = AuthenticationLayout.GetHeader(Buffer, OffsetToExtension);
      }

      public override int HeaderLength
      {
        // This length counts 4-byte units, minus 2: a PayloadLength of 4 gives 24 bytes.
        get { return (ExtHeader.PayloadLength + 2) * 4; }
      }
      public override IPPROTO
        NextHeader
      {
        get { return ExtHeader.NextHeader; }
      }
      public override IPPROTO
        ThisHeaderType
      {
        get 
        { return IPPROTO.IPPROTO_AUTH; }
      }
    }
    /// <summary>
    /// Everything from ESP onward is opaque. Its length runs to the buffer's end, and NextHeader is
    /// IPPROTO_NONE, which ends the parse loop.
    /// </summary>
    public class ESPHeader : ExtensionHeader
    {
      internal ESPHeader(byte[] Buffer, int OffsetToExtension) :
        base(Buffer, OffsetToExtension)
      {
      }

      public override int HeaderLength
      {
        get { return Buffer.Length - OffsetToExtension; }
      }
      public override IPPROTO
        NextHeader
      {
        get { return IPPROTO.IPPROTO_NONE; }
      }
      public override IPPROTO
        ThisHeaderType
      {
        get 
        { return IPPROTO.IPPROTO_ESP; }
      }
    }
    #endregion
    #region internal use only

    /// <summary>
    /// Packed to match the 40-byte wire header. Multi-byte fields stay in network order and are
    /// converted by the properties that read them, and the addresses stay raw 16-byte arrays.
    /// </summary>
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    internal struct IPv6Header
    {					// size in bytes
        public UInt32 ip6_flow;			// 4
        public UInt16 ip6_plen;			// 2
        public IPPROTO ip6_nxt;			// 1
        public byte ip6_hlim;			// 1
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=16)]
        public byte [] ip6_src; // 16
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=16)]
        public byte [] ip6_dst; // 16
        internal static IPv6Header GetHeader(byte [] buffer, int offset)
        {
          return ReadLayout<IPv6Header>(buffer, offset);
        }
    };
    //	IP6Header 40 bytes

    internal IPv6Header header;
    /// <summary>
    /// Sum of HeaderLength over every parsed extension header; only ParseExtensionHeader adds to
    /// it.
    /// </summary>
    internal int extensionHeaderLength = 0;
    /// <summary>
    /// Extension headers in chain order. Several properties act on the first header of a given
    /// type.
    /// </summary>
    private ArrayList extensionHeaders = new ArrayList();
    private const int HEADER_LENGTH = 40;
    /// <summary>
    /// Bit positions and widths handed to BitExtractor for fields in the flow word, the option type
    /// byte and the fragment offset word.
    /// </summary>
    internal const int IP6_FLOW_VERSION_POSITION = 28;
    internal const int IP6_FLOW_VERSION_LENGTH = 4;
    internal const int IP6_FLOW_TRAFFIC_CLASS_POSITION = 20;
    internal const int IP6_FLOW_TRAFFIC_CLASS_LENGTH = 8;
    internal const int HOP_BY_HOP_OPTION_OPTION_TYPE_POSITION = 0;
    internal const int HOP_BY_HOP_OPTION_OPTION_TYPE_LENGTH = 5;
    internal const int HOP_BY_HOP_OPTION_DATA_CAN_CHANGE_POSITION = 5;
    internal const int HOP_BY_HOP_OPTION_DATA_CAN_CHANGE_LENGTH = 1;
    internal const int HOP_BY_HOP_OPTION_UNRECOGNIZED_OPTION_DISPOSITION_POSITION = 6;
    internal const int HOP_BY_HOP_OPTION_UNRECOGNIZED_OPTION_DISPOSITION_LENGTH = 2;
    internal const int FRAGMENT_EXT_HEADER_FRAGMENT_OFFSET_POSITION = 3;
    internal const int FRAGMENT_EXT_HEADER_FRAGMENT_OFFSET_LENGTH = 13;
    #endregion
  }
}
