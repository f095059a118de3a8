/*
 * Tests two Version values for equal parts, so 1.2 and 1.2.0 differ.
 */
using System;

namespace IxdaRex
{
    internal sealed class NetworkProvider
    {
        internal static bool ReduceMethod(Version keywordsList, Version pathHandle)
        {
            return keywordsList == pathHandle;
        }
    }
}
