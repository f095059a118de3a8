/*
 * Returns the length of an IHost array as nuint; a null array throws NullReferenceException.
 */
using System;

namespace IxdaRex
{
    internal sealed class ReferenceSite
    {
        internal static nuint ReduceMethod(Seldevel.Model.IHost[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
