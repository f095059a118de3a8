/*
 * Casts an object to ComboBoxSentinelItem with as, yielding null otherwise.
 */
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class ComponentTree
    {
        internal static ComboBoxSentinelItem ReduceMethod(object keywordsList)
        {
            return keywordsList as ComboBoxSentinelItem;
        }
    }
}
