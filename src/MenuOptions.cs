/*
 * Returns a PageAttribute array's length as nuint; a null array throws.
 */
using System;
using System.CodeDom;

namespace IxdaRex
{
    sealed class MenuOptions
    {
        internal static nuint ReduceMethod (global::IxdaRex.PageAttribute[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
