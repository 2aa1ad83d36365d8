/*
 * Tests the adapter and driver layer against a table-driven fake instead of a real driver.
 * TableAdapter answers each query from its Answers table and records each set in Sets, so the
 * tests can check both the parsing of the answers and the exact bytes sent. TableDriver hands out
 * one shared TableAdapter. The Bytes helper builds the raw NDIS layouts field by field, so each
 * expected byte count can be added up from the parts. One test checks the real lightweight filter
 * driver classes, which refuse on the platform the tests run on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using VellaTra.Ndis;
using VellaTra.Rawether;
using VellaTra.Rawether.Adapters;
using VellaTra.Rawether.Drivers;
using VellaTra.Rawether.Exceptions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// An adapter whose NDIS requests a table answers, as a driver would: a short
    /// buffer gets BUFFER_TOO_SHORT and the size needed.
    /// </summary>
    class TableAdapter : AdapterObject
    {
        /// <summary>
        /// Keyed by OID. Each value is the full answer a driver would give, copied into the
        /// caller's buffer.
        /// </summary>
        public readonly Dictionary<Oid, byte[]> Answers = new Dictionary<Oid, byte[]>();
        /// <summary>
        /// Keeps only the last set of each OID, because a later set overwrites the earlier entry.
        /// </summary>
        public readonly Dictionary<Oid, byte[]> Sets = new Dictionary<Oid, byte[]>();
        bool open;

        public override bool ListFilter(BindingName adapterName) { return true; }
        public override bool OpenAdapter(BindingName adapterName, bool makeAutoQueries)
        {
            this.adapterName = adapterName;
            open = true;
            // With makeAutoQueries set, opening succeeds only if the base class's automatic
            // queries succeed.
            return !makeAutoQueries || MakeAutomaticQueries();
        }
        public override void CloseAdapter() { open = false; }
        public override bool IsOpen { get { return open; } }

        public override uint QueryInformation(Oid oid, byte[] informationBuffer, ref uint bytesWritten, ref uint bytesNeeded)
        {
            byte[] answer;
            // An unknown OID leaves both counts untouched and returns INVALID_OID.
            if (!Answers.TryGetValue(oid, out answer))
                return (uint)Status.INVALID_OID;
            // bytesNeeded is filled even when the buffer is too short, so the caller can retry
            // with a buffer of the right size.
            bytesNeeded = (uint)answer.Length;
            if (informationBuffer == null || informationBuffer.Length < answer.Length)
                return (uint)Status.BUFFER_TOO_SHORT;
            Buffer.BlockCopy(answer, 0, informationBuffer, 0, answer.Length);
            bytesWritten = (uint)answer.Length;
            return (uint)Status.SUCCESS;
        }

        public override uint QueryInformation(Oid oid, uint[] informationBuffer, ref uint elementsWritten, ref uint elementsNeeded)
        {
            uint bytesWritten = 0, bytesNeeded = 0;
            // A null array stays null, so the byte query reports BUFFER_TOO_SHORT with the size
            // needed.
            byte[] bytes = informationBuffer == null ? null : new byte[informationBuffer.Length * 4];
            uint status = QueryInformation(oid, bytes, ref bytesWritten, ref bytesNeeded);
            if (status == (uint)Status.SUCCESS)
                Buffer.BlockCopy(bytes, 0, informationBuffer, 0, (int)bytesWritten);
            elementsWritten = bytesWritten / 4;
            // Truncates where REthApi rounds up. The two give the same count only when the answer
            // length is a multiple of 4.
            elementsNeeded = bytesNeeded / 4;
            return status;
        }

        public override uint SetInformation(Oid oid, byte[] informationBuffer, uint informationBufferLength, ref uint bytesRead, ref uint bytesNeeded)
        {
            // Stores only the first informationBufferLength bytes, the part a driver would read.
            Sets[oid] = informationBuffer.Take((int)informationBufferLength).ToArray();
            bytesRead = informationBufferLength;
            return (uint)Status.SUCCESS;
        }
    }

    class TableDriver : DriverObject
    {
        public readonly TableAdapter Adapter = new TableAdapter();

        public override Version Version { get { return new Version(1, 0); } }
        public override bool IsPlatformSupported { get { return true; } }
        public override bool IsPresent { get { return true; } }
        /// <summary>
        /// Every call opens and returns the same shared Adapter, without automatic queries, so
        /// answers set on it hold for every adapter the driver opens.
        /// </summary>
        public override AdapterObject OpenAdapter(BindingName adapterName)
        {
            Adapter.OpenAdapter(adapterName, false);
            return Adapter;
        }
    }

    public class AdapterTests
    {
        /// <summary>
        /// Concatenates raw fields. Strings become UTF-8 with no terminator added, and int, uint
        /// and ulong use BitConverter's machine byte order. Any other value must be a boxed byte,
        /// or the unboxing cast throws.
        /// </summary>
        static byte[] Bytes(params object[] values)
        {
            return values.SelectMany(v => v is byte[] ? (byte[])v : v is string ? Encoding.UTF8.GetBytes((string)v)
                : v is int ? BitConverter.GetBytes((int)v) : v is uint ? BitConverter.GetBytes((uint)v)
                : v is ulong ? BitConverter.GetBytes((ulong)v) : new[] { (byte)v }).ToArray();
        }

        static readonly byte[] Mac = { 0x00, 0x1B, 0x21, 0x0A, 0x0B, 0x0C };

        [Fact]
        public void OnThisPlatformTheLwfDriverAndAdapterRefuse()
        {
            // The driver's constructor wraps the project's own PlatformNotSupportedException in
            // DriverNotPresent, while the adapter's open throws the System type; the test tells
            // the two apart.
            DriverNotPresent notPresent = Assert.Throws<DriverNotPresent>(() => new PcaLwfDriver());
            Assert.IsType<VellaTra.Rawether.Exceptions.PlatformNotSupportedException>(notPresent.InnerException);

            PcaLwfAdapter adapter = new PcaLwfAdapter();
            Assert.Throws<System.PlatformNotSupportedException>(() => adapter.OpenAdapter(new BindingName("LAN", @"\DEVICE\{0}")));
            Assert.False(adapter.IsOpen);
            uint written = 0, needed = 0;
            // A failed open leaves no valid handle, so a query throws
            // AdapterHandleInvalidException, not an I/O error.
            Assert.Throws<AdapterHandleInvalidException>(() => adapter.QueryInformation(Oid.OID_GEN_MEDIA_IN_USE, new byte[4], ref written, ref needed));

            Assert.Throws<System.PlatformNotSupportedException>(() => adapter.GetAdapterCollection().GetEnumerator());
        }

        [Fact]
        public void ADriverOpensTheAdapterThatHoldsAnIPAddressAndNamesItByItsVendor()
        {
            TableDriver driver = new TableDriver();
            // Uses the real loopback interface, because opening by IP address matches the address
            // against the machine's adapters.
            string loopback = NetworkInterface.GetAllNetworkInterfaces()
                .First(ni => ni.NetworkInterfaceType == NetworkInterfaceType.Loopback).Id;

            // The device name is "\Device\" followed by the interface Id of the adapter that holds
            // the address.
            Assert.Equal(@"\Device\" + loopback, driver.OpenAdapter(IPAddress.Loopback).DeviceName);
            // IPAddress.Any belongs to no adapter, so the open fails with
            // OpenAdapterFailedException.
            Assert.Throws<OpenAdapterFailedException>(() => driver.OpenAdapter(IPAddress.Any));

            // The answer carries a trailing NUL, which FriendlyName drops.
            driver.Adapter.Answers[Oid.OID_GEN_VENDOR_DESCRIPTION] = Bytes("Test NIC\0");
            Assert.Equal("Test NIC", driver.OpenAdapter(@"\Device\{1}").FriendlyName);
        }

        [Fact]
        public void OpeningMakesTheAutomaticQueries()
        {
            TableAdapter adapter = new TableAdapter();
            adapter.Answers[Oid.OID_GEN_MAXIMUM_FRAME_SIZE] = Bytes(1500);
            adapter.Answers[Oid.OID_GEN_MAXIMUM_TOTAL_SIZE] = Bytes(1514);
            adapter.Answers[Oid.OID_GEN_MEDIA_IN_USE] = Bytes((uint)Medium.Ieee802_3);
            adapter.Answers[Oid.OID_GEN_PHYSICAL_MEDIUM] = Bytes((uint)PhysicalMedium.NdisPhysicalMedium802_3);
            adapter.Answers[Oid.OID_802_3_CURRENT_ADDRESS] = Mac;

            // The one-argument open makes the automatic queries, which read the five answered OIDs
            // into properties.
            Assert.True(adapter.OpenAdapter(new BindingName("LAN", @"\Device\{2}")));

            Assert.Equal(1500, adapter.MaximumFrameSize);
            Assert.Equal(1514, adapter.MaximumTotalSize);
            Assert.True(adapter.IsEthernet);
            Assert.Equal(PhysicalMedium.NdisPhysicalMedium802_3, adapter.PhysicalMedium);
            Assert.Equal(Mac, adapter.EthernetCurrentAddress.Address);

            // a query that fails gives its default, not the last answer
            TableAdapter unanswered = new TableAdapter();
            unanswered.Answers[Oid.OID_GEN_MAXIMUM_FRAME_SIZE] = Bytes(1500);
            unanswered.OpenAdapter(new BindingName("LAN", @"\Device\{3}"));
            Assert.Equal(0, unanswered.MaximumTotalSize);
        }

        [Fact]
        public void ArraysStringsAndAddressListsAreRead()
        {
            TableAdapter adapter = new TableAdapter();
            // Three uints are 12 bytes, which read back as exactly three elements.
            adapter.Answers[Oid.OID_GEN_SUPPORTED_LIST] = Bytes(0x00010101u, 0x00010102u, 0x00010103u);
            adapter.Answers[Oid.OID_GEN_VENDOR_DESCRIPTION] = Bytes("Vendor\0junk");
            adapter.Answers[Oid.OID_802_3_MULTICAST_LIST] = Bytes(Mac, new byte[] { 1, 0, 0x5E, 0, 0, 1 });

            uint[] supported;
            Assert.Equal((uint)Status.SUCCESS, adapter.QueryInformation(Oid.OID_GEN_SUPPORTED_LIST, out supported));
            Assert.Equal(new uint[] { 0x00010101, 0x00010102, 0x00010103 }, supported);

            string text;
            // A string answer ends at its first NUL, so "junk" is dropped.
            adapter.QueryInformation(Oid.OID_GEN_VENDOR_DESCRIPTION, out text);
            Assert.Equal("Vendor", text);
            // With no answer, the call returns INVALID_OID and the given default ends up in the
            // out string.
            Assert.Equal((uint)Status.INVALID_OID, adapter.QueryInformation(Oid.OID_GEN_DRIVER_VERSION, out text, "none"));
            Assert.Equal("none", text);

            NDIS_802_3_ADDRESS[] multicast;
            // Twelve bytes split into two six-byte addresses, in answer order.
            adapter.QueryInformation(Oid.OID_802_3_MULTICAST_LIST, out multicast);
            Assert.Equal(2, multicast.Length);
            Assert.Equal(new byte[] { 1, 0, 0x5E, 0, 0, 1 }, multicast[1].Address);
        }

        [Fact]
        public void WirelessValuesAreQueriedAndSetInTheirNdisLayout()
        {
            TableAdapter adapter = new TableAdapter();
            // 4 + 4 + 28 makes 36 bytes, the size of the SSID block the query copies into.
            adapter.Answers[Oid.OID_802_11_SSID] = Bytes(4u, "home", new byte[28]);
            adapter.Answers[Oid.OID_802_11_RSSI] = Bytes(-61);

            NDIS_802_11_SSID ssid = new NDIS_802_11_SSID();
            adapter.QueryInformation(ssid);
            Assert.Equal("home", ssid.Ssid);
            NDIS_802_11_RSSI rssi = new NDIS_802_11_RSSI();
            adapter.QueryInformation(rssi);
            Assert.Equal(-61, rssi.RSSI);

            ssid.Ssid = "lab";
            adapter.SetInformation(ssid);
            // The set sends the whole 36-byte block: 3, "lab" and 29 zero bytes.
            Assert.Equal(Bytes(3u, "lab", new byte[29]), adapter.Sets[Oid.OID_802_11_SSID]);

            NDIS_802_11_WEP wep = new NDIS_802_11_WEP();
            wep.KeyIndex = 0x80000001;
            wep.KeyMaterial = new byte[] { 1, 2, 3, 4, 5 };
            adapter.SetInformation(wep);
            // 17 = 4 (length) + 4 (index) + 4 (key length) + 5 key bytes; the first field is the
            // total size.
            Assert.Equal(Bytes(17u, 0x80000001u, 5u, wep.KeyMaterial), adapter.Sets[Oid.OID_802_11_ADD_WEP]);

            NDIS_802_11_KEY key = new NDIS_802_11_KEY();
            key.KeyIndex = 0xC0000000;
            key.Bssid = new NDIS_802_3_ADDRESS(Mac);
            key.KeyRSC = 0x0102030405060708;
            key.KeyMaterial = new byte[] { 9, 8, 7 };
            adapter.SetInformation(ref key);
            // 29 = 4 + 4 + 4 + 6-byte BSSID + 8-byte RSC + 3 key bytes. Only those first 29 bytes
            // are compared, so bytes sent after them are not checked.
            Assert.Equal(Bytes(29u, 0xC0000000u, 3u, Mac, 0x0102030405060708ul, key.KeyMaterial),
                adapter.Sets[Oid.OID_802_11_ADD_KEY].Take(29));
        }

        /// <summary>
        /// Builds one list entry whose offsets match BssidListItem: MAC at 4, SSID block at 12,
        /// privacy at 48, RSSI at 52, network type at 56, a 32-byte block up to 92, infrastructure
        /// mode at 92, 16 rate bytes at 96, IE length at 112 and IEs from 116. The Length field is
        /// 116 plus the IE bytes.
        /// </summary>
        static byte[] BssidEntry(int ieLength, byte lastMacByte, string ssid, int rssi, byte[] rates)
        {
            return Bytes((uint)(116 + ieLength), new byte[] { 2, 0, 0, 0, 0, lastMacByte }, new byte[2],
                (uint)ssid.Length, ssid, new byte[32 - ssid.Length], 1u, rssi,
                (uint)NDIS_802_11_NETWORK_TYPE.OFDM24, new byte[32], (uint)NDIS_802_11_NETWORK_INFRASTRUCTURE.Infrastructure,
                rates, new byte[16 - rates.Length], (uint)ieLength, new byte[ieLength]);
        }

        [Fact]
        public void ABssidListIsReadEntryByEntryAtEachEntrysLength()
        {
            TableAdapter adapter = new TableAdapter();
            // The first entry is 116 + 12 = 128 bytes long, so the second starts at 4 + 128 = 132.
            // It can only be found by stepping over the first entry's Length field.
            adapter.Answers[Oid.OID_802_11_BSSID_LIST] = Bytes(2u,
                BssidEntry(12, 1, "first", -40, new byte[] { 0x82, 0x84, 0x8B, 0x96 }),
                BssidEntry(0, 2, "second", -75, new byte[] { 0x0C, 0x12, 0x18, 0x24, 0x30, 0x48, 0x60, 0x6C, 0x82 }));

            BssidList list = new BssidList();
            adapter.QueryInformation(list);

            Assert.True(list.IsValid);
            Assert.Equal(2, list.Count);
            BssidListItem second = list[1];
            Assert.Equal(new byte[] { 2, 0, 0, 0, 0, 2 }, second.MacAddress.Address);
            Assert.Equal("second", second.Ssid);
            Assert.Equal(1u, second.Privacy);
            Assert.Equal(-75, second.Rssi);
            Assert.Equal(NDIS_802_11_NETWORK_TYPE.OFDM24, second.NetworkTypeInUse);
            Assert.Equal(NDIS_802_11_NETWORK_INFRASTRUCTURE.Infrastructure, second.InfrastructureMode);
            // The expected text reads each rate byte in 500 kb/s units with the top bit dropped:
            // 0x0C is 12, giving 6, and 0x82 is 2, giving 1.
            Assert.Equal("6, 9, 12, 18, 24, 36, 48, 54, 1", second.SupportedRates.ToString());
            Assert.Equal("first", list[0].Ssid);
            // Count is 2, so index 2 is out of range and the indexer throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => list[2]);
        }
    }
}
