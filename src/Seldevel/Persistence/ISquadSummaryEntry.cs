namespace Seldevel.Persistence
{
    /// <summary>
    /// One host of one session in a squad's summary.
    /// </summary>
    public interface ISquadSummaryEntry
    {
        int DbID { get; set; }
        int SquadDbID { get; set; }
        int SummaryDbID { get; set; }
        string SessionID { get; set; }
        int HostID { get; set; }
    }
}
