/*
 * Holds one static WPF Adorner array, which is null until some code assigns it.
 */
using Seldevel.Common;

namespace IxdaRex
{
    internal sealed class ToolboxService
    {
        internal static System.Windows.Documents.Adorner[] keywordsList;
    }
}
