/*
 * Returns true when two DateTimes differ in ticks; their Kind is ignored, so local and UTC values
 * with equal ticks count as equal.
 */
using System;

namespace IxdaRex
{
    internal sealed class ResourceEventArgs
    {
        internal static bool ReduceMethod(DateTime keywordsList, DateTime pathHandle)
        {
            return keywordsList != pathHandle;
        }
    }
}
