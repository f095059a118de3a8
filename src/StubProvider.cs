/*
 * Returns the length of a double array as nuint; a null array throws NullReferenceException.
 */
using System;

namespace IxdaRex
{
    internal sealed class StubProvider
    {
        internal static nuint ReduceMethod(double[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
