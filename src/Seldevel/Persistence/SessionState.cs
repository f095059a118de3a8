namespace Seldevel.Persistence
{
    /// <summary>
    /// State of a stored session as listed: running or paused in a collector, open (ad hoc),
    /// closed, or held by a remote collector.
    /// </summary>
    public enum SessionState
    {
        Unknown,
        Active,
        Pause,
        Open,
        Closed,
        Remote
    }
}
