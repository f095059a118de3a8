/*
 * Casts an object to CommandFactory, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class AssistantDesigner
    {
        internal static CommandFactory ReduceMethod(object keywordsList)
        {
            return (CommandFactory)keywordsList;
        }
    }
}
