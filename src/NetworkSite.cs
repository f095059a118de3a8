/*
 * Soft-casts a packet object to a TCP packet, giving null otherwise.
 */
namespace IxdaRex
{
    internal sealed class NetworkSite
    {
        internal static PacketDotNet.TcpPacket ReduceMethod(object keywordsList)
        {
            return keywordsList as PacketDotNet.TcpPacket;
        }
    }
}
