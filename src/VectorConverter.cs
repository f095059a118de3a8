/*
 * Holds one internal static EventHandlers slot that the whole assembly shares.
 */
using Remoting;

namespace IxdaRex
{
    internal sealed class VectorConverter
    {
        internal static EventHandlers keywordsList;
    }
}
