/*
 * Holds one shared static Dataflow BufferBlock of ToolboxTable items, null until assigned.
 */
using System.Threading.Tasks.Dataflow;

namespace IxdaRex
{
    internal sealed class DomainResolverComponentEventArgs
    {
        internal static BufferBlock<ToolboxTable> nameID;
    }
}
