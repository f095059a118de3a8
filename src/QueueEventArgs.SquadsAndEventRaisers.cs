/*
 * Opens a stored squad and rebuilds its running state, and also holds small queries, event raisers
 * and a queue worker. Opening closes the current squad, loads the new one, records it as last used
 * in server settings and takes a named cross-process semaphore for it. It then recreates the
 * collectors, starts or pauses each one according to its saved state, and rebuilds the summaries
 * before raising the squad-started and summary-list events. If any exception is thrown along that
 * path, the current squad is cleared and closed down before the exception propagates. A background
 * loop drains pendingCollectors each time pendingCollectorsSignal is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MagHubShared;
using Remoting;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Persistence;
using Seldevel.Settings;
using Seldevel.Utils;

namespace IxdaRex
{
    public partial class QueueEventArgs : RemotableService, IDisposable, IPingServer
    {
        private Seldevel.Controller.OpenSquadResult DeleteBitmap(string squadGuid, bool isNewlyCreated)
        {
            // Asking for the squad that is already current returns AlreadyOpen without closing or
            // reloading anything; the match is on the Guid's string form, so a differently
            // formatted GUID string will not match.
            if (currentSquad?.Guid.ToString() == squadGuid)
                return new OpenSquadResult { Status = OpenSquadResultStatus.AlreadyOpen };

            ISquad squad;
            try
            {
                // The old squad is closed before the load, so a SquadNotFound result still leaves
                // it closed.
                CloseDownSquad();

                squad = sessionDatabase.SquadStorage.LoadPackage(squadGuid);
                if (squad == null)
                    {return new OpenSquadResult { Status = OpenSquadResultStatus.SquadNotFound };}

                currentSquad = squad;
                currentSquad.IsCurrentlyRunning = true;
                currentSquad.IsNewlyCreated = isNewlyCreated;

                // The settings are saved before the semaphore is taken, so LastSquadGuid names
                // this squad even if the lock below fails.
                var serverSettings = SettingStorage.GetServerSettings();
                serverSettings.LastSquadGuid = currentSquad.Guid.ToString();
                SettingStorage.SaveServerSettings(serverSettings);

                // A named semaphore with count 1 and maximum 1 serves as a per-squad lock shared
                // across processes; an existing one is opened rather than recreated, so every
                // process uses the same count.
                if (!Semaphore.TryOpenExisting("TempSemaphore_" + squadGuid, out bgp))
                    {bgp = new Semaphore(1, 1, "TempSemaphore_" + squadGuid);}

                // After 200 ms without the lock, bgp is cleared before the throw, so the field
                // never holds a semaphore this process did not acquire.
                if (!bgp.WaitOne(200))
                {
                    bgp = null;
                    throw new SessionAlreadyInUseException($"The session {squad.Description} appears to be in use by another process!");
                }

                var dbSessions = sessionDatabase.SquadStorage.ClearOutline(squad.DbID).ToList();

                var collectors = new Dictionary<ISquadSession, ConditionAttribute>();
                foreach (var ps in dbSessions)
                {
                    try
                    {
                        // A null collector means the session is skipped without any error.
                        var collector = InsertRegistry(ps.SessionID, false);
                        if (collector != null)
                        {
                            collector.SetConfiguration(ps.ConfigID);
                            collector.SetTraceInterval(TimeSpan.FromMilliseconds(ps.TraceInterval));
                            collectors[ps] = collector;
                        }
                    }
                    catch (Exception e)
                    {
                        // Only failures other than a session in use go to HideProcess; a
                        // failing session is skipped and the rest still load.
                        if (!(e is SessionAlreadyInUseException))
                            HideProcess(e);
                    }
                }

                // The loop iterates over a copy because failed collectors are removed from the
                // dictionary inside it; a removed entry is still Running, so it never reaches the
                // Paused branch.
                foreach (var kv in collectors.ToList())
                {
                    if (kv.Key.RunningState == CollectorRunningState.Running)
                    {
                        try
                        {
                            // The return value of Start is discarded; if Start throws, only that
                            // collector is dropped and reported through bhb, and the rest still
                            // start.
                            var _ = kv.Value.Start();
                        }
                        catch (Exception e)
                        {
                            collectors.Remove(kv.Key);
                            bhb?.Invoke(e);
                        }
                    }

                    if (kv.Key.RunningState == CollectorRunningState.Paused)
                    {
                        var _ = kv.Value.AdminAppropriation(true);
                    }
                }

                // Each stored summary becomes a PartitionConverter; the all-targets one is kept
                // only in allTargetsSummary, with no entries and no SummaryChanged handler, while
                // both kinds get SummaryRenamed.
                foreach (var ss in sessionDatabase.SquadStorage.SplitClient(squad.DbID))
                {
                    var summary = new PartitionConverter(this, ss.IsAllTargets, Transport, ss.Description, ss.Guid.ToString()) { DbID = ss.DbID };
                    if (ss.IsAllTargets)
                    {
                        allTargetsSummary = summary;
                    }
                    else
                    {
                        foreach (var e in ss.Entries)
                        {
                            // An entry whose session has no collector is left out of the summary.
                            var collector = RebuildVector(e.SessionID);
                            if (collector != null)
                                summary.SaveBuilder(collector, collector.GetHost(e.HostID), e.DbID);
                        }

                        lock(summaryInfos)
                            summaryInfos.Add(summary);

                        summary.SummaryChanged += OnSummaryChanged;
                    }

                    summary.SummaryRenamed += OnSummaryRenamed;
                }

                squadStartedRunning?.Invoke(currentSquad);
                summaryListUpdated?.Invoke();
                return new OpenSquadResult { Status = OpenSquadResultStatus.Success };
            }
            catch when (ChangeToolbar())
            {
                throw;
            }
        }

        /// <summary>
        /// Used as an exception filter, so it runs before the stack unwinds: it clears and closes
        /// the squad, then returns false so the catch never matches and the original exception
        /// propagates unchanged.
        /// </summary>
        private bool ChangeToolbar()
        {
            currentSquad = null;
            CloseDownSquad();
            return false;
        }

        /// <summary>
        /// For an unknown GUID nothing is deleted, but squadListUpdated still fires.
        /// </summary>
        public void DeleteSquad(string squadGuid)
        {
            var squad = sessionDatabase.SquadStorage.LoadPackage(squadGuid);
            if (squad != null)
                sessionDatabase.SquadStorage.UncheckGroup(squad.DbID);

            squadListUpdated?.Invoke();
        }

        public void CloseCollector(string collectorID)
        {
            // An unknown collector ID is ignored; if several collectors share an ID, only the
            // first is disconnected.
            var collector = Collectors.Values.FirstOrDefault(c => c.CollectorID == collectorID);
            if (collector != null)
                DisconnectCollector(collector, false);
        }

        public ICollectorSessionData[] GetCollectorSessionData()
        {
            // Collectors still Uninitialized are left out of the result.
            return Collectors.Values
                .Where(c => c.Status != CollectorStatus.Uninitialized)
                .Select(c => new CollectorSessionData {CollectorID = c.CollectorID, SessionID = c.SessionID})
                .Cast<ICollectorSessionData>()
                .ToArray();
        }

        public void AddHostToSummary(string summaryUniqueID, string collectorID, int hostID)
        {
            // An unknown summary ID is ignored.
            var s = FindSummaryByUniqueID(summaryUniqueID);
            s?.AddHost(collectorID, hostID);
        }

        public string GetServerVersion()
        {
            return PackageManager.ProductInfo.AboutInfo.UpdateMemory;
        }

        public string[] GetDatabaseIntegrity()
        {
            return sessionDatabase.DisconnectLine();
        }

        private void DisableDialog(Exception exception) { HideProcess(exception); }
        private LicenseStatusMode PublishMemory() { return EffectiveMode(); }
        /// <summary>
        /// Returns one snapshot array holding the regular collectors followed by the sentinel
        /// collectors.
        /// </summary>
        private ConditionAttribute[] BuildQueue() { return Collectors.Values.Concat(sentinelCollectors.Values).ToArray(); }
        private bool CheckPartition(ISessionSnapshot snapshot)
        {
            // True only when no loaded collector already uses the snapshot's session ID.
            return !Collectors.Values.Any(c => c.SessionID == snapshot.SessionID);
        }
        private bool ToggleCommand(ISquad squad)
        {
            // With no current squad the comparison is against null, so a squad with a set Guid
            // gives false.
            return squad.Guid == currentSquad?.Guid;
        }

        private void InsertDirectory(Exception exception) { bhb?.Invoke(exception); }
        private void ChangeServer(Exception exception) { bhc?.Invoke(exception); }
        private void EnableEditor() { magnetoClientChanged?.Invoke(); }
        private void FreePlugin()
        {
            magnetoConnectionChanged?.Invoke(new MagnetoConnectionChangedArgs { Connected = true });
        }
        /// <summary>
        /// The result argument is not read; every call reports the connection as disconnected.
        /// </summary>
        private void CopyBuilder(StreamConnectionResult result)
        {
            magnetoConnectionChanged?.Invoke(new MagnetoConnectionChangedArgs { Connected = false });
        }
        private void CloseFile(IMagnetoClientConnectionChangedArgs args) { magnetoClientConnectionChanged?.Invoke(args); }

        private void ListPciture() { aggregationStateChangedHandlers?.Invoke(new AggregationProcessState {Started = false}); }
        private void GenerateActivator()
        {
            // Never returns: each signal wakes the loop to drain the whole queue, so several
            // collectors queued before one wake-up are all handled.
            while (true)
            {
                pendingCollectorsSignal.WaitOne();

                ConditionAttribute collector = null;
                while (true)
                {
                    // Only the dequeue happens under the lock; SortDockingPane runs outside it, so
                    // adding to the queue is not blocked while a collector is processed.
                    lock (pendingCollectors)
                    {
                        if (pendingCollectors.Count == 0)
                            break;

                        collector = pendingCollectors[0];
                        pendingCollectors.RemoveAt(0);
                    }

                    collector?.SortDockingPane(null);
                }
            }
        }
    }
}
