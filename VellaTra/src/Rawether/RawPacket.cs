using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace VellaTra.Rawether
{
    /// <summary>
    /// A packet as a stream over its bytes, with the receive information the
    /// driver gives it. It serializes as the values that PacketHelper restores.
    /// </summary>
    [Serializable]
    public class RawPacket : MemoryStream, ISerializable
    {
        [Flags]
        public enum InformationFlags : ulong
        {
            None = 0
        }

        internal InformationFlags flags = InformationFlags.None;
        internal UInt64 sequenceNumber = 0;
        internal UInt64 timestampAsTicks = 0;
        internal UInt64 tickRate = 0;

        /// <summary>
        /// The stream is fixed in size over this slice of buffer. Position 0 is buffer[offset], and
        /// writes cannot grow it past length.
        /// </summary>
        public RawPacket(byte [] buffer, int offset, int length) : base(buffer, offset, length)
        {
        }

        [SecurityPermission(SecurityAction.Demand,SerializationFormatter=true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // SetType makes deserialization construct a PacketHelper, not a RawPacket.
            info.SetType(typeof(PacketHelper));
            info.AddValue("flags", (UInt64)flags);
            info.AddValue("sequenceNumber", sequenceNumber);
            info.AddValue("timestampAsTicks", timestampAsTicks);
            info.AddValue("tickRate", tickRate);
            info.AddValue("totalLength", (Int32)Length);
            // ToArray copies only the Length bytes of the packet, not the whole backing array.
            info.AddValue("buffer", ToArray());
        }
    }
}
