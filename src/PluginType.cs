/*
 * Joins all the strings in the array into one string, in array order.
 */
using System.Linq;

namespace IxdaRex
{
    internal sealed class PluginType
    {
        internal static string ReduceMethod(string[] keywordsList)
        {
            return string.Concat(keywordsList);
        }
    }
}
