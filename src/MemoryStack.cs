/*
 * Wraps a bool as a JSON token through the Json.NET conversion operator.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    sealed class MemoryStack
    {
        internal static Newtonsoft.Json.Linq.JToken ReduceMethod (bool keywordsList)
        {
            return (Newtonsoft.Json.Linq.JToken)keywordsList;
        }
    }
}
