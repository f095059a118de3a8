/*
 * Holds one shared static SMTPSetupException reference, null until it is assigned.
 */
using Seldevel.Alerts;

namespace IxdaRex
{
    internal sealed class MemoryTypeComponentEventArgs
    {
        internal static SMTPSetupException nameID;
    }
}
