/*
 * Holds one static CultureInfo, which is null until some code assigns a culture.
 */
using System.Globalization;

namespace IxdaRex
{
    internal sealed class WindowFactory
    {
        internal static CultureInfo keywordsList;
    }
}
