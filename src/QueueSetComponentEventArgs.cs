/*
 * Holds one shared static Topshelf HostControl reference, null until it is assigned.
 */
using Topshelf;

namespace IxdaRex
{
    internal sealed class QueueSetComponentEventArgs
    {
        internal static HostControl nameID;
    }
}
