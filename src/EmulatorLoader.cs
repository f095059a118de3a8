using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;

namespace IxdaRex
{
    /// <summary>
    /// One session in the session database (implemented by ProcessStack): its ids and modes, and
    /// the loads and saves of its hosts, routes, sample sets and comments.
    /// </summary>
    public interface EmulatorLoader
    {
        event PaneLoader ReduceMethod;
        event Action UncheckGroup;
        event Action<MenuList> UpdateMemory;
        void QuoteMenu();
        int DbID { get; }
        string SessionID { get; set; }
        long HubSessionID { get; set; }
        string SentinelID { get; set; }
        long HubSentinelID { get; set; }
        string MagnetoID { get; set; }
        CollectorMode CollectorMode { get; set; }
        SessionPersistenceMode PersistenceMode { get; }
        int AdHocLoadCycles { get; }
        bool AttachCondition { get; }
        string OriginalTarget { get; set; }
        DynamicDnsMode DynamicDnsMode { get; set; }
        bool NoEntitiesInserted { get; set; }
        void JoinSymbol();
        void DeleteDevice();
        bool EnablePlugin(string sessionId, bool exclusive = true);
        bool EnablePlugin(string sessionId, SqliteConnection connection, bool exclusive = true);
        void UnregisterView();
        bool ClearOutline(TreeNodeStream entities, Hosts hosts);
        void ReducePlugin(TreeNodeStream entities, Hosts hosts, out DateTime start, out DateTime end);
        void ReducePlugin(TreeNodeStream entities, Hosts hosts, out DateTime start, out DateTime end, SqliteConnection connection);
        void GenerateConfig(out DateTime start, out DateTime end, SqliteConnection connection);
        List<PartitionEventArgs> DisconnectLine(TreeNodeStream entities, Hosts hosts, int maxRoutes);
        PartitionEventArgs IncreaseAddin(TreeNodeStream entities, Hosts hosts, long routeId);
        MenuList[] SplitClient(TreeNodeStream entities, Hosts hosts, long firstId, long lastId, int limit);
        ArraySegment<MenuList> SplitClient(TreeNodeStream entities, Hosts hosts, DateTime start, DateTime end);
        List<MenuList> ReduceBitmap(SqliteConnection connection, SqliteDataReader reader, TreeNodeStream entities, Hosts hosts);
        void GenerateFile(TreeNodeStream entities, Hosts hosts, DateTime start, DateTime end, int extraSamplesBefore, int maxSamplesToLoad);
        void IncreaseActivity(TreeNodeStream entities, Hosts hosts, ProgressInfo progress);
        void OrderIcon(PaneHelper comment);
        void BatchBuildDirectory(int maxSamples);
        void SearchSelection(TreeNodeStream entities, Hosts hosts, DateTime start, DateTime end);
        void HidePage(PartitionEventArgs route, TreeNodeStream entities, Hosts hosts);
        void TestDirectory(MenuList sampleSet, TreeNodeStream entities, Hosts hosts, long index);
        void LoadBitmap(MenuList sampleSet, TreeNodeStream entities, Hosts hosts);
        void DetachCommand(AssistantDictionary host);
        void ExtractAssembly();
        void LoadPackage(SessionPersistenceMode mode);
        void ClearTemplate(DynamicDnsMode mode);
        void CleanFile(Hosts hosts);
        PartitionEventArgs AddOptions(TreeNodeStream entities, Hosts hosts, DateTime start);
    }
}
