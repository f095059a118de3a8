/*
 * Returns an AngleSharp IMutationRecord array's length as nuint; a null array throws.
 */
using AngleSharp.Dom;
using System;

namespace IxdaRex
{
    internal sealed class AddinLoader
    {
        internal static nuint ReduceMethod(IMutationRecord[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
