/*
 * Tests whether one TimeSpan is at least another, so equal spans give true.
 */
using System;

namespace IxdaRex
{
    internal sealed class MenuSettings
    {
        internal static bool ReduceMethod(TimeSpan keywordsList, TimeSpan pathHandle)
        {
            return keywordsList >= pathHandle;
        }
    }
}
