/*
 * Casts an object to string; a boxed number raises InvalidCastException instead of being
 * formatted.
 */
using System.CodeDom;

namespace IxdaRex
{
    sealed class MemoryList
    {
        internal static string ReduceMethod (object keywordsList)
        {
            return (string)keywordsList;
        }
    }
}
