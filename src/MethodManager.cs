namespace IxdaRex
{
    /// <summary>
    /// One session's synchronisation state as read from the session database.
    /// </summary>
    public class MethodManager : Seldevel.Persistence.ISessionSyncState
    {
        public string SessionUniqueID { get; set; }
        public long HubSessionID { get; set; }
        public long HubSentinelID { get; set; }
        public long LastHostUpdateID { get; set; }
        public long LastCommentUpdateID { get; set; }
        public long LastRouteID { get; set; }
        public long LastSampleSetID { get; set; }
    }
}
