/*
 * Holds one shared static array of MagnetoSessionSyncState values, null until assigned.
 */
using MagHubShared.SessionSyncState;

namespace IxdaRex
{
    internal sealed class XmlFileServiceComponentEventArgs
    {
        internal static MagnetoSessionSyncState[] nameID;
    }
}
