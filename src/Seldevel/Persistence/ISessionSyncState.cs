namespace Seldevel.Persistence
{
    /// <summary>
    /// How far a stored session has been synchronised with the hub: its ids and the last host,
    /// comment, route and sample set ids sent.
    /// </summary>
    public interface ISessionSyncState
    {
        string SessionUniqueID { get; set; }
        long HubSessionID { get; set; }
        long HubSentinelID { get; set; }
        long LastHostUpdateID { get; set; }
        long LastCommentUpdateID { get; set; }
        long LastRouteID { get; set; }
        long LastSampleSetID { get; set; }
    }
}
