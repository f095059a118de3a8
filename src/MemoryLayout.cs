using System;
using System.Collections.Generic;
using System.Linq;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    /// <summary>
    /// Picks the ping type for a configuration whose own one this program lacks: the first of
    /// the packet type named (a GenericPacketType name), else the first one there is.
    /// </summary>
    internal static class MemoryLayout
    {
        internal static string UncheckGroup(List<PacketGenInfo> pingTypes, string packetType)
        {
            var match = pingTypes.FirstOrDefault(info => string.Equals(info.GenericPacketType.ToString(), packetType, StringComparison.OrdinalIgnoreCase));
            return (match ?? pingTypes.First()).ID;
        }
    }
}
