/*
 * Casts an object to Enumeration; an object of any other type throws InvalidCastException.
 */
using Seldevel.Utils;

namespace IxdaRex
{
    internal sealed class LineQueue
    {
        internal static Enumeration PublishIcon(object nameID)
        {
            return (Enumeration)nameID;
        }
    }
}
