/*
 * Casts an object to ServerConverter, throwing InvalidCastException on other types.
 */
using Newtonsoft.Json;

namespace IxdaRex
{
    internal sealed class BookmarkProvider
    {
        internal static ServerConverter ReduceMethod(object keywordsList)
        {
            return (ServerConverter)keywordsList;
        }
    }
}
