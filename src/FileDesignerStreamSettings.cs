/*
 * Converts a JToken to int? through Json.NET's explicit conversion operator.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    internal sealed class FileDesignerStreamSettings
    {
        internal static int? ClearTextFile(JToken currentWrapper) => (int?)currentWrapper;
    }
}
