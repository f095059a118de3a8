/*
 * Compares Versions field by field; an unset field ranks lower, so 1.2 is below 1.2.0.
 */
using System;

namespace IxdaRex
{
    internal sealed class StreamSettings
    {
        internal static bool ReduceMethod(Version keywordsList, Version pathHandle)
        {
            return keywordsList >= pathHandle;
        }
    }
}
