using Seldevel.Persistence;

namespace IxdaRex
{
    /// <summary>
    /// The squad store of the session database: squads, their sessions, summaries and summary
    /// entries, keyed by database id (a squad also by its guid).
    /// </summary>
    public interface ImageSerializer
    {
        ISquad[] ReduceMethod();
        ISquad LoadPackage(string squadGuid);
        void UpdateMemory(ISquad squad);
        void UncheckGroup(int squadDbId);
        ISquadSession[] ClearOutline(int squadDbId);
        void ClearTemplate(ISquadSession session);
        void IncreaseActivity(string sessionId, int squadDbId);
        ISquadSummary[] SplitClient(int squadDbId);
        void UnregisterView(ISquadSummary summary);
        void TestDirectory(int summaryDbId);
        void HidePage(ISquadSummaryEntry entry);
        void LoadBitmap(int summaryDbId, string sessionId, int hostId);
    }
}
