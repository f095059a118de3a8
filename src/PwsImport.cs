using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// Imports the targets of an older .pws workspace on one background task: each target becomes
    /// a session, loaded from its saved data file unless the import is live, else a new trace.
    /// The progress window follows it through XmlFileOptions.
    /// </summary>
    public class PwsImport : XmlFileOptions
    {
        private readonly string dataFolder;
        private readonly Queue<LegacyTargetSettings> pendingTargets;
        private readonly IPingServer pingServer;
        private readonly bool importAsLive;
        private readonly Lazy<Task<List<LegacyTargetImportResult>>> importTask;
        private int processedCount;

        public PwsImport(string dataFolder, List<LegacyTargetSettings> targets, IPingServer pingServer, CancellationTokenSource cancelToken, bool importAsLive)
        {
            this.dataFolder = dataFolder;
            this.pingServer = pingServer;
            this.importAsLive = importAsLive;
            CancelToken = cancelToken;
            Count = targets.Count;
            pendingTargets = new Queue<LegacyTargetSettings>(targets);
            importTask = new Lazy<Task<List<LegacyTargetImportResult>>>(() => Task.Run(RunImport));
        }

        public int Count { get; }

        public Task BatchTask => importTask.Value;

        public string LastStatusMessage { get; private set; }

        public CancellationTokenSource CancelToken { get; }

        public event TextFileStack ReduceMethod;

        public event OptionsLayout UncheckGroup;

        public event SymbolProvider UpdateMemory;

        public event BitmapDictionary LoadPackage;

        private void OnProgressChanged(IProgressChangedEventArgs args, string targetName)
        {
            string message = args.StatusMessage;
            if (message != null)
            {
                message = string.Format("{0} of {1} : ({2}) {3}", processedCount + 1, Count, targetName, message);
                LastStatusMessage = message;
                UncheckGroup?.Invoke(message);
            }
            ReduceMethod?.Invoke(new ProgressChangedEventArgs { StatusMessage = message, ProgressPercent = args.ProgressPercent });
        }

        private List<LegacyTargetImportResult> RunImport()
        {
            var results = new List<LegacyTargetImportResult>();
            while (pendingTargets.Count > 0)
            {
                if (CancelToken.IsCancellationRequested)
                {
                    LoadPackage?.Invoke("Cancelling");
                    return results;
                }
                LegacyTargetSettings target = pendingTargets.Dequeue();
                LegacyTargetImportResult result = ImportTarget(target);
                processedCount++;
                results.Add(result);
                if (result.Exception != null)
                    UpdateMemory?.Invoke(string.Format("Could not start monitoring session {0}.", target.TargetName), result.Exception);
            }
            // Collecting starts once every target is made, and never for a target saved as paused.
            foreach (var result in results.Where(r => r.Collector != null && !r.LegacyTarget.TargetPaused))
                result.Collector.Start();
            LoadPackage?.Invoke("Finished");
            return results;
        }

        /// <summary>Never throws: a target that fails comes back with its exception.</summary>
        private LegacyTargetImportResult ImportTarget(LegacyTargetSettings target)
        {
            try
            {
                // The session takes the target's ID; one left from an earlier import goes first.
                string sessionId = target.UniqueID;
                try
                {
                    pingServer.DeleteSession(sessionId);
                }
                catch
                {
                }
                string traceName = string.Format("{0} - {1}", target.IP, target.TargetName);
                string dataFile = string.Format("{0}{1}", dataFolder ?? string.Empty, target.WorkspaceDataFile ?? string.Empty);
                ICollector collector;
                if (importAsLive || !PcitureScope.UnregisterView(dataFile, out byte[] data))
                {
                    collector = pingServer.GetCollectorByID(pingServer.CreateNewTrace(traceName, IPAddress.Parse(target.IP), target.Dns, null, default(TimeSpan), sessionId, false));
                }
                else
                {
                    IProgressInfo progressInfo = pingServer.CreateProgressInfo();
                    progressInfo.ProgressChanged += args => OnProgressChanged(args, target.TargetName);
                    collector = pingServer.GetCollectorByID(pingServer.LoadPP2(data, progressInfo.LoaderID, -1, true, sessionId, traceName).Result);
                }
                CancelToken.Token.ThrowIfCancellationRequested();
                collector.SetPersistenceMode(SessionPersistenceMode.PersistLocally);
                return new LegacyTargetImportResult { LegacyTarget = target, Collector = collector };
            }
            catch (Exception e)
            {
                return new LegacyTargetImportResult { LegacyTarget = target, Exception = e };
            }
        }
    }
}
