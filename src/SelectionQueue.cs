/*
 * Casts an object to IPacketGeneratorSettings, and throws when the object does not implement that
 * interface.
 */
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    internal sealed class SelectionQueue
    {
        internal static IPacketGeneratorSettings ReduceMethod(object keywordsList)
        {
            return (IPacketGeneratorSettings)keywordsList;
        }
    }
}
