using MagHubShared.SessionSyncState;

namespace IxdaRex
{
    /// <summary>
    /// The sync state of the sessions a viewer holds for one hub client (QueueEventArgs.FormatToolbar).
    /// </summary>
    public delegate MagnetoSessionSyncState[] FormTree(string key);
}
