/*
 * Returns the length of an AngleSharp IElement array as nuint; a null array throws
 * NullReferenceException.
 */
using System;

namespace IxdaRex
{
    internal sealed class ResourceStream
    {
        internal static nuint ReduceMethod(AngleSharp.Dom.IElement[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
