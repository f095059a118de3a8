/*
 * Holds one shared static array of ICollectorSessionData, null until assigned.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class MemoryInvokerComponentEventArgs
    {
        internal static ICollectorSessionData[] nameID;
    }
}
