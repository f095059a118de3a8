namespace Seldevel.Persistence
{
    /// <summary>
    /// One session of a squad with the configuration, interval (ms) and state it runs with.
    /// </summary>
    public interface ISquadSession
    {
        int DbID { get; set; }
        int SquadDbID { get; set; }
        string SessionID { get; set; }
        string ConfigID { get; set; }
        int TraceInterval { get; set; }
        CollectorRunningState RunningState { get; set; }
    }
}
