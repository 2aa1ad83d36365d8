/*
 * Prints the monitor's settings, then decodes an optional hex IP packet from the first argument
 * and prints its header fields and a hex dump. Last it creates a PcaLwfDriver and prints its
 * description and version, or the exception's type and message if that throws.
 */
using System;
using HRSettings;
using VellaTra.Internet;
using VellaTra.Rawether;
using VellaTra.Rawether.Drivers;

namespace Example
{
    /// <summary>
    /// Uses both libraries as a caller would: the monitor's settings, an IP packet
    /// given as hex on the command line, and the NDIS LWF driver.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            ApplicationSettings settings = new ApplicationSettings();
            Console.WriteLine("Monitor application: " + settings.MonitorApplicationName);
            Console.WriteLine("Disk dump: " + settings.DiskDump + ", web upload: " + settings.WebUpload);
            Console.WriteLine("Licence file: " + ApplicationSettings.LicenseFile);

            if (args.Length > 0)
            {
                // Each byte takes two hex digits, so "4500ab" gives 3 bytes; an odd trailing digit
                // is dropped.
                byte[] packet = new byte[args[0].Length / 2];
                for (int i = 0; i < packet.Length; i++)
                    packet[i] = Convert.ToByte(args[0].Substring(2 * i, 2), 16);

                // The high nibble of the first byte is the IP version: 0x60 >> 4 is 6 and selects
                // IPv6, and any other value is read as IPv4.
                IPDatagram datagram = (packet[0] >> 4) == 6
                    ? (IPDatagram)new IPv6Datagram(packet, 0)
                    : new IPv4Datagram(packet, 0);
                Console.WriteLine("IPv" + datagram.Version + " " + datagram.Protocol + " "
                    + datagram.SourceAddress + " -> " + datagram.DestinationAddress);
                Console.Write(HexDump.ToString(packet, 0, packet.Length));
            }

            // Only the driver step is guarded, so parse errors above still end the program.
            try
            {
                PcaLwfDriver driver = new PcaLwfDriver();
                Console.WriteLine(driver.Description + " " + driver.Version);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.GetType().Name + ": " + ex.Message);
            }
        }
    }
}
