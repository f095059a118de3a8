/*
 * Returns a SerializableSettings array's element count as nuint; a null array throws.
 */
using Seldevel.Common;
using System;

namespace IxdaRex
{
    internal sealed class AddinTree
    {
        internal static nuint ReduceMethod(SerializableSettings[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
