/*
 * Converts an object to a Json.NET JProperty with as, so JObject, JValue and other tokens give
 * null.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    internal sealed class ResourceCollection
    {
        internal static JProperty ReduceMethod(object keywordsList)
        {
            return keywordsList as JProperty;
        }
    }
}
