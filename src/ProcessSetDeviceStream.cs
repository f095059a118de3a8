/*
 * Holds one internal static ComponentFactory slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class ProcessSetDeviceStream
    {
        internal static ComponentFactory keywordsList;
    }
}
