/*
 * Concatenates two objects' ToString results; each null counts as an empty string, so two nulls
 * give an empty result.
 */
using System;
using System.Linq;

namespace IxdaRex
{
    internal sealed class ReferenceLoader
    {
        internal static String ReduceMethod(object keywordsList, object pathHandle)
        {
            return string.Concat(keywordsList, pathHandle);
        }
    }
}
