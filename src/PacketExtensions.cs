using PacketDotNet;
using System;
using System.Linq;

namespace IxdaRex
{
    /// <summary>
    /// Generic PacketDotNet.Packet functional extension
    /// </summary>
    public static class PacketExtensions
    {
        /// <summary>
        /// Searches for specified type of packet in protocol chain from the root of packet chain
        /// </summary>
        /// <typeparam name="TPacket">Type of packet to find</typeparam>
        /// <returns>Found instance of packet if found. Can be null.</returns>
        public static TPacket GetPacket<TPacket>(this PacketDotNet.Packet packet) where TPacket : PacketDotNet.Packet
        {
            // Extract returns null when no layer of that type is found, and casting null to
            // TPacket gives null rather than throwing, so callers must check the result.
            return (TPacket)packet.Extract<TPacket>();
        }
    }

}
