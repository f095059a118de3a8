using System;
using Microsoft.Data.Sqlite;
using Seldevel.Persistence;

namespace IxdaRex
{
    /// <summary>
    /// The squad store on the session database. Its tables are among those AspectFactory creates
    /// from hidden SQL, so their names and columns are not in this tree: every call reports that
    /// instead of guessing a schema.
    /// </summary>
    public class OutlineManager : ImageSerializer
    {
        private readonly GroupAttribute<SqliteConnection> database;
        private readonly Action<Exception> errorHandler;

        public OutlineManager(GroupAttribute<SqliteConnection> database, Action<Exception> errorHandler)
        {
            this.database = database;
            this.errorHandler = errorHandler;
        }

        private static NotSupportedException Hidden()
        {
            return new NotSupportedException("The squad tables are created by hidden SQL (AspectFactory.TestActivity); their schema is not in this tree.");
        }

        public ISquad[] ReduceMethod() { throw Hidden(); }
        public ISquad LoadPackage(string squadGuid) { throw Hidden(); }
        public void UpdateMemory(ISquad squad) { throw Hidden(); }
        public void UncheckGroup(int squadDbId) { throw Hidden(); }
        public ISquadSession[] ClearOutline(int squadDbId) { throw Hidden(); }
        public void ClearTemplate(ISquadSession session) { throw Hidden(); }
        public void IncreaseActivity(string sessionId, int squadDbId) { throw Hidden(); }
        public ISquadSummary[] SplitClient(int squadDbId) { throw Hidden(); }
        public void UnregisterView(ISquadSummary summary) { throw Hidden(); }
        public void TestDirectory(int summaryDbId) { throw Hidden(); }
        public void HidePage(ISquadSummaryEntry entry) { throw Hidden(); }
        public void LoadBitmap(int summaryDbId, string sessionId, int hostId) { throw Hidden(); }
    }
}
