/*
 * Returns true only when the first TimeSpan is strictly longer, so equal spans give false.
 */
using System;

namespace IxdaRex
{
    internal sealed class SolutionHelper
    {
        internal static bool ReduceMethod(TimeSpan keywordsList, TimeSpan pathHandle)
        {
            return keywordsList > pathHandle;
        }
    }
}
