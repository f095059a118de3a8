/*
 * Returns the object as a PacketDotNet ICMPv4 packet via the alias, or null otherwise.
 */
using PacketDotNet;
using ICMPv4Packet = PacketDotNet.IcmpV4Packet;

namespace IxdaRex
{
    internal sealed class DomainSerializer
    {
        internal static ICMPv4Packet PublishIcon(object value)
        {
            return value as ICMPv4Packet;
        }
    }
}
