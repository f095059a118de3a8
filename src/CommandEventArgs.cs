/*
 * Converts StringValues to string: no values gives null, several are joined with commas.
 */
using Microsoft.Extensions.Primitives;

namespace IxdaRex
{
    internal sealed class CommandEventArgs
    {
        internal static string ReduceMethod(StringValues keywordsList)
        {
            return (string)keywordsList;
        }
    }
}
