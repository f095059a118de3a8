/*
 * Holds one static LayoutInfo slot that any code in the assembly can reach; it keeps its default
 * value until something assigns it.
 */
using Seldevel.Settings;

namespace IxdaRex
{
    class ActivityDesigner
    {
        internal static LayoutInfo keywordsList;
    }
}
