/*
 * Overwrites the referenced NGraphics Size variable with its default value.
 */
using NGraphics;

namespace IxdaRex
{
    internal sealed class SolutionContext
    {
        internal static void ReduceMethod(ref Size keywordsList)
        {
            keywordsList = default(Size);
        }
    }
}
