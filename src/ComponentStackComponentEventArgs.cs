/*
 * Allocates a ClientSentinelInfo array of the given length, with every slot at its default value.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class ComponentStackComponentEventArgs
    {
        internal static ClientSentinelInfo[] PublishIcon(int length)
        {
            return new ClientSentinelInfo[length];
        }
    }
}
