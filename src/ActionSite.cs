/*
 * Returns a StackTrace array's length as nuint; a null array throws.
 */
using System.Diagnostics;

namespace IxdaRex
{
    internal sealed class ActionSite
    {
        internal static nuint ReduceMethod(StackTrace[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
