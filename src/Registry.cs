/*
 * Tests two DateTimes for equality by their ticks alone, so the same ticks with a different Kind
 * still compare equal.
 */
using System;

namespace IxdaRex
{
    internal sealed class Registry
    {
        internal static bool ReduceMethod(DateTime keywordsList, DateTime pathHandle)
        {
            return keywordsList == pathHandle;
        }
    }
}
