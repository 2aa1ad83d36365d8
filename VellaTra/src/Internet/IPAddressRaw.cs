using System;
using System.Linq;
using System.Net;

namespace VellaTra.Internet
{
  /// <summary>
  /// An IP address read straight from packet bytes, in network order.
  /// </summary>
  public class IPAddressRaw : IPAddress
  {
    public IPAddressRaw(uint networkOrderAddress) : base(networkOrderAddress)
    {
    }
    public IPAddressRaw(byte [] address) : base(address)
    {
    }
    /// <summary>
    /// Copies the slice out of the buffer. 4 bytes give an IPv4 address and 16 give an IPv6 one.
    /// </summary>
    public IPAddressRaw(byte [] buffer, int offset, int length) :
      base(new ArraySegment<byte>(buffer, offset, length).ToArray())
    {
    }
  }
}
