using System;
using System.Runtime.InteropServices;

namespace VellaTra.Internet
{
  /// <summary>
  /// Base of the IPv4 and IPv6 datagrams: a header at an offset into a packet buffer.
  /// </summary>
  public abstract class IPDatagram
  {
    internal byte [] buffer;
    internal int offsetToHeader;

    /// <summary>
    /// The buffer is shared, not copied. Subclasses read their header from it at offsetToHeader.
    /// </summary>
    protected IPDatagram(byte [] buffer, int offsetToHeader)
    {
      this.buffer = buffer;
      this.offsetToHeader = offsetToHeader;
    }

    public int OffsetToHeader
    {
      get { return offsetToHeader; }
    }
    public byte [] GetBuffer()
    {
      // Returns the same array the datagram reads from.
      return buffer;
    }
    public bool LastFragment
    {
      // A datagram that is not fragmented also counts as the last fragment.
      get { return !MoreFragments; }
    }

    public abstract int HeaderLength { get; }
    public abstract int OffsetToData { get; }
    public abstract int DataLength { get; }
    public abstract byte Version { get; }
    public abstract ushort Offset { get; }
    public abstract bool FirstFragment { get; }
    public abstract bool MoreFragments { get; }
    public abstract bool IsFragment { get; }
    public abstract IPPROTO Protocol { get; }
    public abstract IPAddressRaw SourceAddress { get; }
    public abstract IPAddressRaw DestinationAddress { get; }
    public abstract IPAddressRaw FinalDestinationAddress { get; }

    /// <summary>
    /// Reads a sequential header layout from the buffer at offset.
    /// </summary>
    internal static unsafe T ReadLayout<T>(byte [] buffer, int offset)
    {
      // Pins the array while the marshaller copies the structure out. The caller must leave the
      // full size of T after offset.
      fixed (byte * p = &buffer[offset])
      {
        return (T)Marshal.PtrToStructure((IntPtr)p, typeof(T));
      }
    }
  }
}
