/*
 * Converts an object to ISummaryDetails with as, so any object that does not implement it gives
 * null.
 */
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class ReferenceQueue
    {
        internal static ISummaryDetails ReduceMethod(object keywordsList)
        {
            return keywordsList as ISummaryDetails;
        }
    }
}
