/*
 * Checks PacketWriter and PacketReader over a RawPacket window, the HexDump text layout, and
 * binary serialization of a RawPacket, which comes back as a PacketHelper that rebuilds the
 * packet.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using VellaTra.Ethernet;
using VellaTra.Internet;
using VellaTra.Ndis;
using VellaTra.Rawether;
using Xunit;

namespace Tests
{
    public class PacketToolsTests
    {
        static readonly byte[] Mac = { 0x00, 0x1B, 0x21, 0x0A, 0x0B, 0x0C };

        [Fact]
        public void PacketWriterAndReaderCarryAddressesInNetworkOrder()
        {
            byte[] frame = new byte[40];
            // The packet is a 38-byte window starting at index 2 of the frame, so written bytes
            // land from frame[2] on.
            RawPacket packet = new RawPacket(frame, 2, 38);
            PacketWriter writer = new PacketWriter(packet);
            writer.Write(new NDIS_802_3_ADDRESS(Mac));
            // The EtherType is swapped to network order explicitly, while the addresses are
            // written byte for byte as given.
            writer.Write(PacketWriter.HostToNetOrder((ushort)EtherType.ETHERTYPE_IP));
            writer.Write(new IPAddressRaw(new byte[] { 192, 0, 2, 1 }));
            writer.Write(new IPAddressRaw(IPAddress.Parse("2001:db8::7").GetAddressBytes()));
            writer.Flush();

            // Only the first 16 bytes are checked: 6 of MAC, 2 of EtherType, 4 of IPv4 and the
            // first 4 of the IPv6 address.
            Assert.Equal(Mac.Concat(new byte[] { 0x08, 0x00, 192, 0, 2, 1, 0x20, 0x01, 0x0D, 0xB8 }), frame.Skip(2).Take(16));

            // Position is rewound to the window start so the reader sees what the writer wrote.
            packet.Position = 0;
            PacketReader reader = new PacketReader(packet);
            Assert.Equal(Mac, reader.ReadEthernetAddress().Address);
            Assert.Equal((ushort)EtherType.ETHERTYPE_IP, PacketReader.NetToHostOrder(reader.ReadUInt16()));
            Assert.Equal(IPAddress.Parse("192.0.2.1"), reader.ReadIPv4Address());
            Assert.Equal(IPAddress.Parse("2001:db8::7"), reader.ReadIPv6Address());
        }

        [Fact]
        public void HexDumpShowsSixteenBytesALineAndDotsForControlCharacters()
        {
            byte[] data = Enumerable.Range(0x3F, 18).Select(b => (byte)b).ToArray();
            data[1] = 0x0A;

            // Dumps 17 bytes from index 1, labelled from 0x100: 16 bytes per line split by a colon
            // after eight, 0x0A shown as a dot, and a trailing newline that leaves an empty last
            // line.
            string[] lines = HexDump.ToString(data, 1, 17, 0x100).Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal("0100  0A 41 42 43 44 45 46 47 : 48 49 4A 4B 4C 4D 4E 4F    .ABCDEFGHIJKLMNO", lines[0]);
            Assert.Equal("0110  50                      :                            P...............", lines[1]);
            Assert.Equal("", lines[2]);
        }

        [Fact]
        public void ASerializedPacketComesBackThroughPacketHelper()
        {
            RawPacket packet = new RawPacket(new byte[] { 9, 9, 1, 2, 3, 4, 9 }, 2, 4);
            packet.sequenceNumber = 7;
            packet.timestampAsTicks = 123456789;
            packet.tickRate = 10000000;

            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, packet);
            stream.Position = 0;
            // Deserializing the RawPacket yields a PacketHelper, which restores only the four
            // window bytes plus the sequence, timestamp and tick-rate fields.
            PacketHelper helper = Assert.IsType<PacketHelper>(formatter.Deserialize(stream));

            RawPacket restored = helper.GetPacket();
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, restored.ToArray());
            Assert.Equal(7ul, restored.sequenceNumber);
            Assert.Equal(123456789ul, restored.timestampAsTicks);
            Assert.Equal(10000000ul, restored.tickRate);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, helper.GetEthernetPacket().ToArray());
        }
    }
}
