/*
 * Holds one assembly-wide static ICollectorSessionData slot, which starts at its type's default
 * value.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class ViewDeviceStream
    {
        internal static ICollectorSessionData keywordsList;
    }
}
