/*
 * Allocates a ClientSentinelInfo array of the given length; negative lengths throw
 * OverflowException.
 */
namespace IxdaRex
{
    internal sealed class ControlSerializerStreamSettings
    {
        internal static Seldevel.Controller.ClientSentinelInfo[] ClearTextFile(int currentWrapper) => new Seldevel.Controller.ClientSentinelInfo[currentWrapper];
    }
}
