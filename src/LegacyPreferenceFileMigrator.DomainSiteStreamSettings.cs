/*
 * Returns the runtime type handle of JavascriptPacketGen through typeof.
 */
namespace IxdaRex
{
    internal sealed class DomainSiteStreamSettings
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(Seldevel.PacketGenerator.JavascriptPacketGen).TypeHandle;
    }
}
