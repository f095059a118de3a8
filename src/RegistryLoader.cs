/*
 * Returns the length of an array of string and object pairs as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
    internal sealed class RegistryLoader
    {
        internal static nuint ReduceMethod(ValueTuple<string, object>[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
