/*
 * Holds one static TaskCompletionSource of SelectionSite; its task completes only once.
 */
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class StreamDesignerDeviceStream
    {
        internal static TaskCompletionSource<MemoryLoader.SelectionSite> keywordsList;
    }
}
