/*
 * Holds one internal static Trait slot that the whole assembly shares.
 */
using MetaUI;

namespace IxdaRex
{
    internal sealed class ToolbarTree
    {
        internal static Trait keywordsList;
    }
}
