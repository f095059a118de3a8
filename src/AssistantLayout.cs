/*
 * Casts an object to OutlineLayout, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class AssistantLayout
    {
        internal static OutlineLayout ReduceMethod(object keywordsList)
        {
            return (OutlineLayout)keywordsList;
        }
    }
}
