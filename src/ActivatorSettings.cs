/*
 * Compares two Type references with ==, so two nulls count as equal.
 */
using System;

namespace IxdaRex
{
    internal sealed class ActivatorSettings
    {
        internal static bool ReduceMethod(Type keywordsList, Type pathHandle)
        {
            return keywordsList == pathHandle;
        }
    }
}
