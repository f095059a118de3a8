/*
 * Wraps an int as a JSON token through the Json.NET conversion operator, e.g. 5 becomes an integer
 * JValue.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    sealed class MenuItemEditor
    {
        internal static global::Newtonsoft.Json.Linq.JToken ReduceMethod (int keywordsList)
        {
            return (global::Newtonsoft.Json.Linq.JToken)keywordsList;
        }
    }
}
