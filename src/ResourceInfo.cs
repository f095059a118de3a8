/*
 * Holds one static Newtonsoft JToken, which is null until some code assigns it.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    internal sealed class ResourceInfo
    {
        internal static JToken keywordsList;
    }
}
