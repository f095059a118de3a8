/*
 * Casts an object to a JSON JArray; other token kinds such as JObject raise InvalidCastException.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    sealed class EmulatorQueue
    {
        internal static JArray ReduceMethod (object keywordsList)
        {
            return (JArray)keywordsList;
        }
    }
}
