/*
 * Returns a string array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
    sealed class MenuConverter
    {
        internal static nuint ReduceMethod (global::System.String[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
