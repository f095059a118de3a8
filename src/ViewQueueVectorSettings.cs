/*
 * Keeps one static Dataflow BufferBlock queueing DockingPaneType values between producers and
 * consumers; it starts out null.
 */
namespace IxdaRex {
    using System.Threading.Tasks.Dataflow;


    internal sealed class ViewQueueVectorSettings {
        
        internal static BufferBlock<DockingPaneType> wrapperCount;
    }
}
