/*
 * Converts an object to SummaryProxy from Seldevel.Model with as, and gives null on mismatch.
 */
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class ReferenceConverter
    {
        internal static SummaryProxy ReduceMethod(object keywordsList)
        {
            return keywordsList as SummaryProxy;
        }
    }
}
