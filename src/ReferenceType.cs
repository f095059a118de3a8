/*
 * Casts an object to non-generic IEnumerable; strings and all arrays pass, a null input returns
 * null, and other objects throw.
 */
using System.Collections;
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class ReferenceType
    {
        internal static IEnumerable ReduceMethod(object keywordsList)
        {
            return (IEnumerable)keywordsList;
        }
    }
}
