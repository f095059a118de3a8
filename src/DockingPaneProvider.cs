/*
 * Copies a packet's target port range, read from its generator settings through
 * WindowProvider.SplitSymbol, into ref variables supplied by the caller.
 */
namespace IxdaRex
{
using Seldevel.PacketGenerator;
internal static class DockingPaneProvider
{
    public static void SplitSymbol(this PacketInformation packet, ref ushort portStart, ref ushort portEnd)
    {
        portStart = WindowProvider.SplitSymbol(packet.GeneratorSettings).TargetPortStart;
        portEnd = WindowProvider.SplitSymbol(packet.GeneratorSettings).TargetPortEnd;
    }
}
}
