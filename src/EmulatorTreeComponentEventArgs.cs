/*
 * Holds one shared static SentinelInfoWithSessionCounts reference, null until it is assigned.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class EmulatorTreeComponentEventArgs
    {
        internal static SentinelInfoWithSessionCounts nameID;
    }
}
