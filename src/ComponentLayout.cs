/*
 * Casts an object to OptionsLayout, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class ComponentLayout
    {
        internal static OptionsLayout ReduceMethod(object keywordsList)
        {
            return (OptionsLayout)keywordsList;
        }
    }
}
