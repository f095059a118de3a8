/*
 * Converts a JToken to string through Json.NET's explicit operator; a null token yields null.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex
{
    internal sealed class AssemblyStack
    {
        internal static string ReduceMethod(JToken keywordsList)
        {
            return (string)keywordsList;
        }
    }
}
