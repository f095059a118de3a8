/*
 * Wraps a DateTime as a JToken through Json.NET's conversion operator.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    internal sealed class FunctionConverter
    {
        internal static JToken ClearTextFile(System.DateTime currentWrapper) => (JToken)currentWrapper;
    }
}
