/*
 * Tests whether one Version is later than another, so 2.0 against 1.9 gives true.
 */
using System;

namespace IxdaRex
{
    internal sealed class NodeCollection
    {
        internal static bool ReduceMethod(Version keywordsList, Version pathHandle)
        {
            return keywordsList > pathHandle;
        }
    }
}
