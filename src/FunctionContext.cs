/*
 * Returns a stack frame array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
    sealed class FunctionContext
    {
        internal static nuint ReduceMethod (System.Diagnostics.StackFrame[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
