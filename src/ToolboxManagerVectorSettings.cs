/*
 * Keeps one static Dataflow BufferBlock queueing SsdpDevice items between producers and consumers;
 * it starts out null.
 */
namespace IxdaRex {
    using System.Threading.Tasks.Dataflow;


    internal sealed class ToolboxManagerVectorSettings {
        
        internal static BufferBlock<SsdpRadar.SsdpDevice> wrapperCount;
    }
}
