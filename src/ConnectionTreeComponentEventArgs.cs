/*
 * Holds one shared static Dataflow BufferBlock of SsdpDevice items, null until assigned.
 */
using System.Threading.Tasks.Dataflow;
using SsdpRadar;

namespace IxdaRex
{
    internal sealed class ConnectionTreeComponentEventArgs
    {
        internal static BufferBlock<SsdpDevice> nameID;
    }
}
