/*
 * Holds one internal static SummaryWindow slot that the whole assembly shares.
 */
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class ToolbarConverterDeviceStream
    {
        internal static SummaryWindow keywordsList;
    }
}
