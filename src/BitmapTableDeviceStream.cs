/*
 * Converts a JToken to int?; a null token or JSON null yields null.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    internal sealed class BitmapTableDeviceStream
    {
        internal static int? ReduceMethod(JToken keywordsList)
        {
            return (int?)keywordsList;
        }
    }
}
