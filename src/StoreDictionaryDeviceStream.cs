/*
 * Holds one static Dataflow BufferBlock of ControlFactory items, which is null until assigned.
 */
using System.Threading.Tasks.Dataflow;

namespace IxdaRex
{
    internal sealed class StoreDictionaryDeviceStream
    {
        internal static BufferBlock<ControlFactory> keywordsList;
    }
}
