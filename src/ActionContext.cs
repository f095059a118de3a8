/*
 * Casts an object to ClientSite, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class ActionContext
    {
        internal static ClientSite ReduceMethod(object keywordsList)
        {
            return (ClientSite)keywordsList;
        }
    }
}
