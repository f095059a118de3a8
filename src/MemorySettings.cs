/*
 * Reports whether two TimeSpans differ, comparing their tick counts.
 */
using System;

namespace IxdaRex
{
    sealed class MemorySettings
    {
        internal static bool ReduceMethod (TimeSpan keywordsList, TimeSpan pathHandle)
        {
            return keywordsList != pathHandle;
        }
    }
}
