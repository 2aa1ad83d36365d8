/*
 * Feeds hand-built IPv4 and IPv6 headers, written as spaced hex, into IPv4Datagram and
 * IPv6Datagram and checks the parsed fields. Each datagram reads a byte array from a given header
 * offset, so a test can change bytes and build a fresh datagram to see the effect.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using VellaTra.Internet;
using Xunit;

namespace Tests
{
    public class IPDatagramTests
    {
        /// <summary>
        /// Removes the spaces, then turns each pair of digits into one byte; an odd trailing digit
        /// is dropped by the integer division.
        /// </summary>
        static byte[] Hex(string hex)
        {
            hex = hex.Replace(" ", "");
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }

        // UDP from 192.0.2.1 to 198.51.100.7, don't fragment, checksum field zero, two bytes into the buffer
        const string IPv4Udp = "0000 4500 0020 1c46 4000 4011 0000 c000 0201 c633 6407 04d2 0035 000c 0000 6869 2121";

        [Fact]
        public void AnIPv4HeaderIsParsedAndItsChecksumComputed()
        {
            byte[] packet = Hex(IPv4Udp);
            // The header starts at index 2, and 0x45 means a 20-byte header, so data starts at 2 +
            // 20 = 22 and runs 32 - 20 = 12 bytes.
            IPv4Datagram ip = new IPv4Datagram(packet, 2);

            Assert.Equal(4, ip.Version);
            Assert.Equal(20, ip.HeaderLength);
            Assert.Equal(32, ip.TotalLength);
            Assert.Equal(22, ip.OffsetToData);
            Assert.Equal(12, ip.DataLength);
            Assert.Equal(IPPROTO.IPPROTO_UDP, ip.Protocol);
            Assert.Equal(IPAddress.Parse("192.0.2.1"), ip.SourceAddress);
            Assert.Equal(IPAddress.Parse("198.51.100.7"), ip.FinalDestinationAddress);
            Assert.Equal(0x1c46, ip.Identifier);
            Assert.True(ip.DontFragment);
            Assert.False(ip.IsFragment);
            Assert.True(ip.OnlyFragment);
            Assert.Equal(0x324b, ip.ChecksumShouldBe());

            // Indexes 12 and 13 are the header's checksum field, shifted by the two leading bytes;
            // once the right value is stored, the header sums to zero.
            packet[12] = 0x32;
            packet[13] = 0x4b;
            ip = new IPv4Datagram(packet, 2);
            Assert.Equal(0x324b, ip.Checksum);
            Assert.Equal(0, ip.CalculateChecksum());
        }

        [Fact]
        public void AnIPv4FragmentWithOptionsGivesItsOffsetAndMoreFragments()
        {
            byte[] packet = Hex("4600 0030 1c46 20b9 4006 0000 c000 0201 c633 6407 0101 0100");
            IPv4Datagram ip = new IPv4Datagram(packet, 0);

            // 0x46 means a 24-byte header with 4 bytes of options, leaving 48 - 24 bytes of data;
            // 0x20b9 sets more fragments and an offset of 185 eight-byte units, 185 × 8 = 1480.
            Assert.Equal(24, ip.HeaderLength);
            Assert.Equal(4, ip.OptionsLength);
            Assert.Equal(24, ip.DataLength);
            Assert.Equal(1480, ip.Offset);
            Assert.True(ip.IsFragment);
            Assert.True(ip.MoreFragments);
            Assert.False(ip.LastFragment);
            Assert.False(ip.DontFragment);

            // the first fragment: offset zero, more fragments
            packet[7] = 0;
            // With byte 7 zeroed the word is 0x2000: offset zero with more fragments set, the
            // first fragment but not the only one.
            ip = new IPv4Datagram(packet, 0);
            Assert.Equal(0, ip.Offset);
            Assert.True(ip.IsFragment);
            Assert.True(ip.FirstFragment);
            Assert.False(ip.OnlyFragment);
        }

        const string IPv6Addresses = "2001 0db8 0000 0000 0000 0000 0000 0001 2001 0db8 0000 0000 0000 0000 0000 0002";

        [Fact]
        public void IPv6ExtensionHeadersAreParsed()
        {
            byte[] packet = Hex(
                "6000 0000 0000 0040" + IPv6Addresses +
                // hop-by-hop to routing: Pad1, PadN without data, JumboPayload 70000, an option whose data may change
                "2b01 00 0100 c204 0001 1170 2603 000000" +
                // routing to fragment: two addresses, one segment left
                "2c04 0001 0000 0000 2001 0db8 0000 0000 0000 0000 0000 000a 2001 0db8 0000 0000 0000 0000 0000 000b" +
                // fragment to UDP: offset 1480, more fragments
                "1100 05c9 1234 5678" +
                "04d2 0035 0008 0000");
            IPv6Datagram ip = new IPv6Datagram(packet, 0);

            Assert.Equal(6, ip.Version);
            Assert.Equal(IPPROTO.IPPROTO_UDP, ip.Protocol);
            Assert.Equal(70000, ip.PayloadLength);
            // 40 fixed bytes, a 16-byte hop-by-hop header ((1 + 1) × 8), a 40-byte routing header
            // ((4 + 1) × 8) and 8 fragment bytes give 104; the 64 extension bytes come off the
            // jumbo length.
            Assert.Equal(104, ip.OffsetToData);
            Assert.Equal(70000 - 64, ip.DataLength);
            // The final destination is the routing header's last address, not the one in the fixed
            // header.
            Assert.Equal(IPAddress.Parse("2001:db8::b"), ip.FinalDestinationAddress);
            Assert.Equal(1480, ip.Offset);
            Assert.True(ip.IsFragment);
            Assert.True(ip.MoreFragments);
            Assert.False(ip.FirstFragment);

            // The options run Pad1, PadN, JumboPayload, then type 0x26, which has the 0x20 bit set
            // that 0xc2 lacks.
            ArrayList options = new IPv6Datagram.HopByHopHeader(packet, 40).HopOptions;
            Assert.False(((IPv6Datagram.HopByHopHeader.HopByHopOption)options[2]).OptionDataCanChange);
            Assert.True(((IPv6Datagram.HopByHopHeader.HopByHopOption)options[3]).OptionDataCanChange);
        }

        [Fact]
        public void AnIPv6DatagramWithoutExtensionHeadersGivesItsFixedHeader()
        {
            byte[] packet = Hex("6000 0000 9c40 0640" + IPv6Addresses);
            IPv6Datagram ip = new IPv6Datagram(packet, 0);

            Assert.Equal(IPPROTO.IPPROTO_TCP, ip.Protocol);
            Assert.Equal(40000, ip.PayloadLength);
            Assert.Equal(40, ip.OffsetToData);
            Assert.Equal(40000, ip.DataLength);
            Assert.Equal(IPAddress.Parse("2001:db8::2"), ip.FinalDestinationAddress);
            Assert.Equal(0, ip.Offset);
            Assert.False(ip.IsFragment);
            Assert.False(ip.MoreFragments);

            // A zero in the fixed length field with no jumbo option to fall back on makes
            // PayloadLength throw.
            packet[4] = packet[5] = 0;
            ip = new IPv6Datagram(packet, 0);
            Assert.Throws<ProtocolException>(() => ip.PayloadLength);
        }

        [Fact]
        public void AnIPv6AddressTextWritesOnlyTheFirstLongestRunOfZeroGroupsAsADoubleColon()
        {
            IPv6Datagram ip = new IPv6Datagram(Hex("6000 0000 0000 3b40" + new string('0', 32)
                + "2001 0db8 0000 0000 0001 0000 0000 0001"), 0);

            // In the destination two runs of two zero groups tie, so only the first becomes a
            // double colon; the other groups print as four uppercase digits.
            Assert.Equal("::", ip.SAText());
            Assert.Equal("2001:0DB8::0001:0000:0000:0001", ip.DAText());
        }
    }
}
