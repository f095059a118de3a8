/*
 * Returns the length of an exception array as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
    sealed class EditorSite
    {
        internal static nuint ReduceMethod (Exception[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
