/*
 * Returns a UIElement array's length as nuint; null arrays throw.
 */
using System;

namespace IxdaRex
{
    sealed class FunctionLayout
    {
        internal static nuint ReduceMethod (global::System.Windows.UIElement[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
