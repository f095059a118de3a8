/*
 * Holds one assembly-wide static JObject, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class PathDesignerDeviceStream
    {
        internal static Newtonsoft.Json.Linq.JObject keywordsList;
    }
}
