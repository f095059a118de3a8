/*
 * Casts an object to the docking ToolWindowContainer, raising InvalidCastException for other
 * types.
 */
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
    sealed class MemoryScope
    {
        internal static ToolWindowContainer ReduceMethod (object keywordsList)
        {
            return (ToolWindowContainer)keywordsList;
        }
    }
}
