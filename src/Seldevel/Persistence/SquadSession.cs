namespace Seldevel.Persistence
{
    public class SquadSession : ISquadSession
    {
        public int DbID { get; set; }
        public int SquadDbID { get; set; }
        public string SessionID { get; set; }
        public string ConfigID { get; set; }
        public int TraceInterval { get; set; }
        public CollectorRunningState RunningState { get; set; }
    }
}
