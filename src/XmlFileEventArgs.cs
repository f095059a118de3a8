/*
 * Holds one internal static IPacketGeneratorSettings slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class XmlFileEventArgs
    {
        internal static Seldevel.PacketGenerator.IPacketGeneratorSettings keywordsList;
    }
}
