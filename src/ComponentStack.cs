/*
 * Casts an object to PacketDotNet's IPPacket with as, yielding null for other packet types.
 */
using PacketDotNet;
using System.Net.NetworkInformation;
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class ComponentStack
    {
        internal static IPPacket ReduceMethod(object keywordsList)
        {
            return keywordsList as IPPacket;
        }
    }
}
