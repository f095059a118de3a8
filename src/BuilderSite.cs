/*
 * Tests whether the first DateTime is at or after the second, comparing ticks and ignoring Kind.
 */
using System;

namespace IxdaRex
{
    internal sealed class BuilderSite
    {
        internal static bool ReduceMethod(DateTime keywordsList, DateTime pathHandle)
        {
            return keywordsList >= pathHandle;
        }
    }
}
