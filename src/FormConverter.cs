/*
 * Views an object as an ICMPv4 packet, giving null for other packet types or null.
 */
using Seldevel.Model;
using PacketDotNet;
using PacketDotNet.Utils;

namespace IxdaRex
{
    sealed class FormConverter
    {
        internal static IcmpV4Packet ReduceMethod (object keywordsList)
        {
            return keywordsList as IcmpV4Packet;
        }
    }
}
