using MagHubShared.SessionSyncState;

namespace IxdaRex
{
    /// <summary>
    /// A stored session's sync state as the hub viewer keeps it.
    /// </summary>
    internal static class SessionSyncStateExtensions
    {
        internal static MagnetoSessionSyncState IncreaseAddin(this Seldevel.Persistence.ISessionSyncState state)
        {
            return new MagnetoSessionSyncState
            {
                SentinelID = state.HubSentinelID,
                SessionID = state.HubSessionID,
                SessionUniqueID = state.SessionUniqueID,
                LastHostUpdateID = state.LastHostUpdateID,
                LastRouteID = state.LastRouteID,
                LastSampleSetID = state.LastSampleSetID,
                LastCommentUpdateID = state.LastCommentUpdateID
            };
        }
    }
}
