using System;
using Microsoft.Data.Sqlite;

namespace IxdaRex
{
    /// <summary>
    /// The session database (implemented by AspectFactory): stored sessions, their deletion and
    /// ad hoc clean-up, and the alert, squad and aggregate stores built on it.
    /// </summary>
    public partial interface DatabaseDictionary : IDisposable
    {
        event Action<Exception> ReduceMethod;
        event StoreProvider SplitClient;
        event StoreProvider ReducePlugin;
        event OutlineInvoker IncreaseAddin;
        bool ManualWalCheckpointsEnabled { get; set; }
        bool ExtractAssembly { get; }
        ContextAttribute AlertConfigStorage { get; }
        ImageSerializer SquadStorage { get; }
        ResourceSerializer AggregateSampleRequests { get; }
        DatabaseFactory HidePage(string sessionId);
        string[] DisconnectLine();
        bool UnregisterView();
        string[] EnablePlugin();
        Seldevel.Persistence.ISessionSnapshot[] LoadPackage();
        long ClearOutline(string sessionId);
        Seldevel.Persistence.ISessionSnapshot[] IncreaseActivity(string sessionId);
        Seldevel.Persistence.ISessionSyncState[] ClearTemplate(string sessionId);
        void SaveStore(int dbId);
        void QuoteLine();
        string LoadBitmap(string sessionId);
        EmulatorLoader UpdateMemory(string sessionId, string originalTarget, string magnetoId = "", string sentinelId = "", long hubSentinelId = 0L, long hubSessionId = 0L, Seldevel.Controller.CollectorMode mode = Seldevel.Controller.CollectorMode.Local);
        EmulatorLoader UncheckGroup(string sessionId, bool readOnly);
        EmulatorLoader UncheckGroup(string sessionId, SqliteConnection connection, bool readOnly);
        void TestDirectory(int deleteThreshold);
    }
}
