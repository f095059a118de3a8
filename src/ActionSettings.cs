/*
 * Holds one static TraitTree slot that any code in the assembly can reach; it keeps its default
 * value until something assigns it.
 */
using MetaUI;

namespace IxdaRex
{
    class ActionSettings
    {
        internal static TraitTree keywordsList;
    }
}
