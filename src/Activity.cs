/*
 * Casts an object to ToolboxQueue, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class Activity
    {
        internal static ToolboxQueue ReduceMethod(object keywordsList)
        {
            return (ToolboxQueue)keywordsList;
        }
    }
}
