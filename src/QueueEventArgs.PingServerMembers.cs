/*
 * Serves a remoting caller's questions about Sentinel and Magneto connections, and manages
 * summaries, collectors and the running squad. Connection queries read bgj's SearchSelection and
 * OrderIcon and the server settings. Sentinel commands run through SearchSelection.MarkMenu, whose
 * callback copies the service's answer into a local that is returned after the await. Summaries
 * live in the locked summaryInfos list plus the separate allTargetsSummary field; changes are
 * saved through sessionDatabase.SquadStorage and announced by summaryListUpdated. CloseDownSquad
 * and Dispose tear this state down in a fixed order: summaries first, then collectors, then the
 * semaphore in bgp.
 */
#region Using Directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NLog;
using Remoting;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.PacketGenerator;
using Seldevel.Persistence;
using Seldevel.Settings;
using Timer = System.Timers.Timer;

#endregion

namespace IxdaRex
{
  public partial class QueueEventArgs : RemotableService, IDisposable, IPingServer
  {
    #region IPingServer Members

    public Task<Seldevel.Model.ISentinelConnectionInfo> GetSentinelConnectionInfo()
    {
      // When bgj or its SearchSelection is null, the state falls back to PathScope.keywordsList
      // and the error message is null. The session count comes from sentinelCollectors whatever
      // that chain holds.
      var result = new SentinelConnectionInfo
      {
        ConnectionState = bgj?.SearchSelection?.ConnectionState ?? PathScope.keywordsList,
        LastConnectionErrorMessage = bgj?.SearchSelection?.LastConnectionErrorMessage,
        OpenSentinelSessions = sentinelCollectors.Count,
      };

      // All values are already computed, so the task is returned completed without running
      // anything asynchronously.
      return Task.FromResult<Seldevel.Model.ISentinelConnectionInfo>(result);
    }

    public Task<Seldevel.Model.IMagnetoConnectionInfo> GetMagnetoConnectionInfo()
    {
      // The open-session count includes only Collectors entries whose bda is
      // CollectorMode.Magneto; other modes are left out.
      var result = new MagnetoConnectionInfo
      {
        ConnectionState = bgj?.OrderIcon?.UnregisterView ?? PathScope.keywordsList,
        LastConnectionErrorMessage = bgj?.OrderIcon?.LastConnectionErrorMessage,
        OpenMagnetoSessions = Collectors.Count(c => c.Value.bda == CollectorMode.Magneto),
      };

      return Task.FromResult<Seldevel.Model.IMagnetoConnectionInfo>(result);
    }

    public async Task<string> EnableMagnetoFromLicense(string magnetoName)
    {
      // Does nothing when bgj or OrderIcon is null, and the method then returns null.
      bgj?.OrderIcon?.BeginsWith(magnetoName);

      // The error message is read only after this yield, so it reflects what OrderIcon holds once
      // BeginsWith has returned.
      await Task.Yield();
      return bgj?.OrderIcon?.LastConnectionErrorMessage;
    }

    public Task<ISessionSnapshot[]> GetUnloadedMagnetoSessions()
    {
      // Settings are read fresh on every call, so a change to IsMagnetoClient takes effect on the
      // next request.
      var serverSettings = SettingStorage.GetServerSettings();

      if (!serverSettings.CloudServerSettings.IsMagnetoClient)
      {
        return Task.FromResult(new ISessionSnapshot[] { });
      }

      // A missing bgj or OrderIcon and a null token give the same empty result as not being a
      // Magneto client.
      var configToken = bgj?.OrderIcon?.keywordsList;
      if (configToken == null)
      {
        return Task.FromResult(new ISessionSnapshot[] { });
      }

      // GlobalHook() is called again for each session the filter tests. A session is dropped when
      // its HubSessionID is already in that collection.
      return Task.FromResult(
          sessionDatabase.IncreaseActivity(configToken)
          .Where(session => !GlobalHook()
              .Contains(session.HubSessionID))
          .ToArray()
          );
    }

    public Task<bool> IsMagnetoEnabledAsync()
    {
      // Completes synchronously with the current IsMagnetoClient setting from UncheckEmulator.
      return Task.FromResult(UncheckEmulator());
    }

    public bool UncheckEmulator()
    {
      var serverSettings = SettingStorage.GetServerSettings();

      return serverSettings.CloudServerSettings.IsMagnetoClient;
    }

    public Task<bool> IsSentinelEnabled()
    {
      var serverSettings = SettingStorage.GetServerSettings();

      // Reads IsSentinelClient from freshly loaded settings, in the same way UncheckEmulator reads
      // IsMagnetoClient.
      return Task.FromResult(serverSettings.CloudServerSettings.IsSentinelClient);
    }

    public async Task<ClientSentinelInfo[]> GetSentinels()
    {
      // Unlike the connection-info methods, this dereferences bgj directly. With no
      // SearchSelection the result is an empty array rather than null.
      if (bgj.SearchSelection != null)
      {
        ClientSentinelInfo[] sentinals = null;
        // The lambda writes into the local; if MarkMenu never invokes it, the method returns null.
        await bgj.SearchSelection.MarkMenu(service => sentinals = service.GetSentinels());

        return sentinals;
      }

      return new ClientSentinelInfo[] { };
    }

    public async Task<bool> StartLndOnSentinel(long sentinelID, string requestGuid, bool useArp, bool useSsdp, bool useSubnetping, bool useZeroconf)
    {
      if (bgj.SearchSelection != null)
      {
        bool success = false;
        // success stays false unless the callback runs and the service reports true.
        await bgj.SearchSelection.MarkMenu(service => success = service.StartLndOnSentinel(sentinelID, requestGuid, useArp, useSsdp, useSubnetping, useZeroconf));
        return success;
      }

      // With no SearchSelection the request is only logged through DisposeFilmstrip and reported
      // as failed.
      DisposeFilmstrip($"TODO: requested start of LND on sentinel {sentinelID} ({requestGuid}) but we don't know " +
                $"if we're even a client or if our comm is up");
      return false;
    }

    public async Task<bool> StopLndOnSentinel(long sentinelID, string requestGuid)
    {
      if (bgj.SearchSelection != null)
      {
        bool success = false;
        // Same capture pattern as the start request: the service's boolean is copied out of the
        // callback.
        await bgj.SearchSelection.MarkMenu(service => success = service.StopLndOnSentinel(sentinelID, requestGuid));
        return success;
      }

      DisposeFilmstrip($"TODO: requested start of LND on sentinel {sentinelID} ({requestGuid}) but we don't know " +
                $"if we're even a client or if our comm is up");
      return false;
    }

    public async Task<ClientSentinelInfo> CreateSentinel(string sentinelName)
    {
      if (bgj.SearchSelection != null)
      {
        ClientSentinelInfo sentinel = null;
        // Returns null both when no SearchSelection exists and when the callback never assigns
        // sentinel.
        await bgj.SearchSelection.MarkMenu((service) => sentinel = service.CreateSentinel(sentinelName));
        return sentinel;
      }

      DisposeFilmstrip($"TODO: requested creation of new sentinel but we don't know " +
                $"if we're even a client or if our comm is up");
      return null;
    }

    public async Task DeleteSentinel(string sentinelUniqueID)
    {
      // With no SearchSelection the delete is dropped silently: no log entry and no exception.
      if (bgj.SearchSelection != null)
      {
        await bgj.SearchSelection.MarkMenu((service) => service.DeleteSentinel(sentinelUniqueID));
      }
    }

    public async Task<SentinelInfoWithSessionCounts> GetSentinelInfo(long hubSentinelID)
    {
      if (bgj.SearchSelection != null)
      {
        SentinelInfoWithSessionCounts retval = null;
        // The result is null unless the service call inside the callback supplies an object.
        await bgj.SearchSelection.MarkMenu(service => retval = service.GetSentinelInfo(hubSentinelID));
        return retval;
      }

      return null;
    }

    public async Task<string> SendSentinelMagicLink(string sentinelUniqueID, string destinationEmail)
    {
      if (bgj.SearchSelection != null)
      {
        string exceptionMessage = null;

        // The service receives this machine's host name, bgj.PrimaryPort as text, bgj.EncryptLine
        // and bgj.ListNode, followed by the sentinel ID and the address.
        await bgj.SearchSelection.MarkMenu((service) => exceptionMessage = service.SendSentinelMagicLink(
            Dns.GetHostName(), bgj.PrimaryPort.ToString(), bgj.EncryptLine, bgj.ListNode, sentinelUniqueID, destinationEmail));

        // A null or empty return counts as success. Any other text is stored on SearchSelection
        // and also returned to the caller.
        if (!string.IsNullOrEmpty(exceptionMessage))
        {
          bgj.SearchSelection.SetLastErrorMessage(exceptionMessage);
        }

        return exceptionMessage;
      }

      DisposeFilmstrip("TODO: requested creation of new sentinel but we don't know " +
                "if we're even a client or if our comm is up");
      return null;
    }

    public Task<string> TestMagnetoConfiguration(string configUrl)
    {
      // Differs from TestSentinelConfiguration only in its third argument,
      // ReferenceEditor.keywordsList instead of ReferenceEditor.pathHandle.
      return bgj.ExtractAssembly(configUrl, bgt.ReduceMethod, ReferenceEditor.keywordsList);
    }

    public Task<string> TestSentinelConfiguration(string configUrl)
    {
      return bgj.ExtractAssembly(configUrl, bgt.ReduceMethod, ReferenceEditor.pathHandle);
    }

    public async Task<string> GetAutoSentinelConfigLink()
    {
      string exceptionMessage = null;

      string link = null;
      if (bgj.SearchSelection != null)
      {
        await bgj.SearchSelection.MarkMenu((service) =>
          {
            // The link comes back through the out parameter, while the return value carries any
            // error text.
            exceptionMessage = service.GetAutoSentinelConfigLink(
                Dns.GetHostName(), bgj.PrimaryPort.ToString(), bgj.EncryptLine, bgj.ListNode,
                out link);
          });
      }

      // exceptionMessage stays null when SearchSelection is null, so this branch runs only after
      // the callback has set a message.
      if (!string.IsNullOrEmpty(exceptionMessage))
      {
        bgj.SearchSelection.SetLastErrorMessage(exceptionMessage);
      }

      // The link is returned even when an error was recorded, so callers must treat a null link as
      // failure.
      return link;
    }

    public async Task<string> GetSentinelConfigLink(string sentinelUniqueID)
    {
      string exceptionMessage = null;

      string link = null;
      if (bgj.SearchSelection != null)
      {
        await bgj.SearchSelection.MarkMenu((service) =>
          {
            // Same call shape as GetAutoSentinelConfigLink, with the sentinel's unique ID added
            // before the out parameter.
            exceptionMessage = service.GetSentinelConfigLink(
                Dns.GetHostName(), bgj.PrimaryPort.ToString(), bgj.EncryptLine, bgj.ListNode,
                sentinelUniqueID, out link);
          });
      }

      if (!string.IsNullOrEmpty(exceptionMessage))
      {
        bgj.SearchSelection.SetLastErrorMessage(exceptionMessage);
      }

      return link;
    }

    public async Task<string> SendSentinelAutoConfigLink(string destinationEmail)
    {
      string exceptionMessage = null;

      if (bgj.SearchSelection != null)
      {
        // Unlike the link getters, this method returns the error text instead of a link; null or
        // empty means the send went through.
        await bgj.SearchSelection.MarkMenu((service) =>
          {
            exceptionMessage = service.SendSentinelAutoConfigLink(
                Dns.GetHostName(), bgj.PrimaryPort.ToString(), bgj.EncryptLine, bgj.ListNode,
                destinationEmail);
          });
      }

      if (!string.IsNullOrEmpty(exceptionMessage))
      {
        bgj.SearchSelection.SetLastErrorMessage(exceptionMessage);
      }

      return exceptionMessage;
    }

    // settings / metadata:
    public ServerConfiguration ShowVector(string configID)
    {
      // Looks the configuration up by ID in SettingStorage.
      ServerConfiguration retval = SettingStorage.GetServerConfiguration(configID);
      return retval;
    }

    public void DisposeDirectory(params PacketGenInfo[] packetTypes)
    {
      // Entries are appended with no duplicate check, and an empty argument list adds nothing.
      DiskDictionary.aib.AddRange(packetTypes);
    }

    public IMetaStuff GetPacketTypeMeta(string id)
    {
      // Returns null when no registered packet type has this ID. If an ID was registered twice,
      // the earlier entry wins.
      return DiskDictionary.aib.FirstOrDefault(h => h.ID == id)?.GetSettingMeta();
    }

    // summaries:
    public void DeleteSummary(string summaryUniqueID)
    {
      // Single throws when the ID is unknown or matches more than once, so a bad ID fails before
      // anything is disposed. The all-targets summary lives in allTargetsSummary, not summaryInfos, and
      // cannot be found here.
      PartitionConverter summaryToRemove;
      lock (summaryInfos)
      {
        summaryToRemove = summaryInfos.Single(s => s.UniqueID == summaryUniqueID);
        if (summaryToRemove.IsAllTargets)
        {
          throw new Exception("Requested removal of 'all targets' summary. That cannot be removed.");
        }

        // The summary is disposed and removed inside the same lock, so Summaries never returns a
        // disposed entry.
        summaryToRemove.Dispose();
        summaryInfos.Remove(summaryToRemove);
      }

      // The stored record is deleted outside the lock, using the DbID of the object that was just
      // removed.
      sessionDatabase.SquadStorage.TestDirectory(summaryToRemove.DbID);

      summaryListUpdated?.Invoke();
    }

    public ISummary GetAllTargetsSummary()
    {
      // Created lazily on first use with a new GUID; later calls return the same instance until
      // allTargetsSummary is cleared.
      PartitionConverter retval =
          allTargetsSummary ?? (allTargetsSummary = new PartitionConverter(
              this, true, Transport, "All targets", Guid.NewGuid().ToString()));

      return retval;
    }

    public ISummary CreateNewSummaryAutoNamed()
    {
      string desc = CreateAutoSummaryName();
      // The generated name depends on the summaries existing at this moment. Two calls at the same
      // time could therefore pick the same number.
      return CreateNewSummary(desc);
    }

    public ISummary CreateNewSummary(string description)
    {
      // currentSquad is dereferenced without a check, so this throws when no squad is running.
      var summaryData = new SquadSummary
      {
        Description = description,
        Guid = Guid.NewGuid(),
        SquadDbID = currentSquad.DbID
      };

      sessionDatabase.SquadStorage.UnregisterView(summaryData);

      // newInfo takes its DbID from summaryData after the storage call at 348, so that call has to
      // come first for any assigned ID to carry over.
      var newInfo = new PartitionConverter(
              this, false, Transport, description, summaryData.Guid.ToString())
      {
        DbID = summaryData.DbID,
      };

      lock (summaryInfos)
      {
        summaryInfos.Add(newInfo);
      }

      // Handlers are attached after the summary is in summaryInfos, because both handlers look the summary
      // up in that list.
      newInfo.SummaryChanged += OnSummaryChanged;
      newInfo.SummaryRenamed += OnSummaryRenamed;

      summaryListUpdated?.Invoke();

      return newInfo;
    }

    private void OnSummaryRenamed(string summaryUniqueID, string description)
    {
      PartitionConverter infoCopy;
      // A rename of the all-targets summary is matched against allTargetsSummary, because summaryInfos never
      // holds it; any other key must exist in summaryInfos or First throws.
      if (AspectTable.ReduceMethod(summaryUniqueID, allTargetsSummary.UniqueID))
      {
        infoCopy = allTargetsSummary;
      }
      else
      {
        lock (summaryInfos) { infoCopy = summaryInfos.First(c => string.Compare(c.UniqueID, summaryUniqueID) == 0); }
      }

      // The record is rebuilt from the summary's current Name and flags rather than from the
      // description argument.
      var squadSummaryData = new SquadSummary
      {
        DbID = infoCopy.DbID,
        Description = infoCopy.Name,
        Guid = Guid.Parse(infoCopy.UniqueID),
        SquadDbID = currentSquad.DbID,
        IsAllTargets = infoCopy.IsAllTargets,
      };

      sessionDatabase.SquadStorage.UnregisterView(squadSummaryData);
    }

    private void OnSummaryChanged(ISummaryChangedEventArgs args)
    {
      // Change types other than StatAdded and HostRemoved are ignored.
      if (args.ChangeType == SummaryChangeType.StatAdded)
      {
        var collector = GetCollectorByID(args.CollectorID);
        if (collector != null)
        {
          PartitionConverter summary;
          // First throws if the GUID is not in summaryInfos, for example a StatAdded event for the
          // all-targets summary.
          lock (summaryInfos) { summary = summaryInfos.First(s => string.Compare(s.UniqueID, args.SummaryGuid) == 0); }

          // DbID is 0 when summary.ListNode finds no existing entry for this collector and host.
          // For example, the first stat for host 5 on a collector gives DbID 0.
          var leafData = new SquadSummaryEntry
          {
            HostID = args.HostID,
            SessionID = collector.SessionID,
            SquadDbID = currentSquad.DbID,
            SummaryDbID = summary.DbID,
            DbID = summary.ListNode(args.CollectorID, args.HostID)?.DbID ?? 0,
          };
          sessionDatabase.SquadStorage.HidePage(leafData);
        }
      }
      else if (args.ChangeType == SummaryChangeType.HostRemoved)
      {
        PartitionConverter summary;
        // FirstOrDefault here means a host removal for an unknown or already deleted summary is
        // skipped instead of throwing.
        lock (summaryInfos) { summary = summaryInfos.FirstOrDefault(c => string.Compare(c.UniqueID, args.SummaryGuid) == 0); }

        if (summary != null)
        {
          // A missing collector turns into an empty session ID, and nothing is deleted from
          // storage in that case.
          var sessionID = GetCollectorByID(args.CollectorID)?.SessionID ?? "";
          if (!string.IsNullOrEmpty(sessionID))
          {
            int hostID = args.HostID;
            sessionDatabase.SquadStorage.LoadBitmap(summary.DbID, sessionID, hostID);
          }
        }
      }
    }

    public ISummary[] Summaries
    {
      get
      {
        ISummary[] retval;
        // Returns a copy taken under the lock, so callers may enumerate it while summaries are
        // added or removed; the all-targets summary is not included.
        lock (summaryInfos) { retval = summaryInfos.ToArray(); }
        return retval;
      }
    }

    /// <summary>
    /// Deletes every summary in summaryInfos from storage and from the list, then raises summaryListUpdated once
    /// at the end. The all-targets summary in allTargetsSummary is not part of summaryInfos and stays.
    /// </summary>
    public void DeleteAllSummaries()
    {
      List<PartitionConverter> copyToEnumerate = null;
      lock (summaryInfos)
      {
        // The snapshot is taken under the lock, but summaries added after this point are not
        // deleted by this call.
        copyToEnumerate = summaryInfos.ToList();
      }

      // Works on a snapshot so removing from summaryInfos inside the loop does not invalidate the
      // enumeration; each summary's stored record is deleted before the summary leaves the list.
      foreach (var summaryToDelete in copyToEnumerate)
      {
        sessionDatabase.SquadStorage.TestDirectory(summaryToDelete.DbID);
        lock (summaryInfos) { summaryInfos.Remove(summaryToDelete); }
      }

      if (summaryListUpdated != null) { summaryListUpdated(); }
    }

    public List<ISummaryDetails> GetAllSummaryDetails()
    {
      var result = new List<ISummaryDetails>();
      // The all-targets summary always comes first, ahead of the summaries in summaryInfos.
      result.Add(SummaryDetails.FromSummary(GetAllTargetsSummary()));

      lock (summaryInfos)
      {
        foreach (var summary in summaryInfos)
        {
          result.Add(SummaryDetails.FromSummary(summary));
        }
      }
      return result;
    }

    private string CreateAutoSummaryName()
    {
      int n;
      var summaries = GetAllSummaryDetails();

      // The count always includes the all-targets entry, so it is at least 1. For example,
      // all-targets plus two summaries gives n = 3.
      n = Math.Max(1, summaries.Count);

      // n rises until the formatted name is unused. If a summary already has the name for 3, the
      // next try is 4.
      while (summaries.Any(s => s.Name == string.Format(ImageStream.ReduceMethod(77295), n)))
      {
        ++n;
      }

      return string.Format(ImageStream.ReduceMethod(77295), n);
    }

    public ISummary FindSummaryByUniqueID(string summaryUniqueID)
    {
      // Checks the all-targets summary first and tolerates it not having been created yet.
      if ((AspectTable.ReduceMethod(allTargetsSummary?.UniqueID, summaryUniqueID)))
      {
        return allTargetsSummary;
      }

      PartitionConverter retval;

      // Returns null when the ID matches nothing in summaryInfos either.
      lock (summaryInfos) { retval = summaryInfos.FirstOrDefault(s => s.UniqueID == summaryUniqueID); }

      return retval;
    }

    public MetaUI.MetaSettings GetNewServerConfig()
    {
      // Wraps a new default ServerConfiguration, which is not stored anywhere.
      return new MetaUI.MetaSettings(new ServerConfiguration());
    }

    public void CloseCollectors()
    {
      if (Collectors != null)
      {
        // Iterates over a copied list because DisconnectCollector does not remove entries. The
        // dictionary is emptied only by the Clear that follows.
        foreach (var kvp in Collectors.Values.ToList())
        {
          DisconnectCollector(kvp, true);
        }

        Collectors.Clear();
      }
    }

    private void DisconnectCollector(ConditionAttribute collector, bool closeCompletely)
    {
      // Closes the collector first, then detaches all seven handlers so no further events from it
      // reach this object.
      CollectorStatus status = collector.Close(closeCompletely);
      collector.CheckLine -= ViewTextFile;
      collector.TraceHopEvent -= UpdateMemory;
      collector.FormatPartition -= LoadPackage;
      collector.EditEditor -= ClearOutline;
      collector.TestProcess -= HideProcess;
      collector.CheckBitmap -= FreePage;
      collector.ConfigurationChanged -= EditGroup;
    }
    #endregion

    #region IDisposable Members

    public override void Dispose()
    {
      // The stop signal and cancellation come first so background work winds down before the squad
      // and the storage object sessionDatabase are torn down.
      bool success = stopEvent.Set();
      // Cancellation follows the stop signal, so work that waits on either one is released before
      // CloseDownSquad runs.
      stopTokenSource.Cancel();

      CloseDownSquad();
      CleanAssistant();

      if (sessionDatabase != null)
      {
        sessionDatabase.Dispose();
      }
    }

    #endregion

    public Task<IHostStatDef[]> GetAllHostStatDefs()
    {
      // Each definition from StatDefs is converted by ToolboxProvider.ClearTemplate and cast to
      // IHostStatDef; the cast throws if a result does not implement it.
      return Task.FromResult(StatDefs.UpdateMemory().Select(c => (IHostStatDef)ToolboxProvider.ClearTemplate(c)).ToArray());
    }

    public ISquad[] GetAllStoredSquads()
    {
      // Returns null rather than an empty array when there is no storage object.
      if (sessionDatabase == null)
      {
        return null;
      }

      var squads = sessionDatabase.SquadStorage.ReduceMethod();

      // Only the first squad for which ToggleCommand is true is flagged; the flag is set on the
      // returned objects, not saved to storage.
      var runningSquad = squads.FirstOrDefault(sq => ToggleCommand(sq));
      if (runningSquad != null)
      {
        runningSquad.IsCurrentlyRunning = true;
      }

      return squads;
    }

    public ISquad GetRunningSquad()
    {
      // Null when no squad is running, for example after CloseDownSquad.
      return currentSquad;
    }

    public void CloseAdHocsSessions()
    {
      if (Collectors != null)
      {
        // Only ad-hoc Magneto collectors are closed, and only partly (closeCompletely is false);
        // they stay in Collectors.
        foreach (var kvp in Collectors.Values.ToList().Where(_ => _.bda == CollectorMode.Magneto && _.GetPersistenceMode() == SessionPersistenceMode.AdHoc))
        {
          DisconnectCollector(kvp, false);
        }
      }
    }

    public void CloseDownSquad()
    {
      // Ad-hoc collectors are closed here but remain in Collectors, so they still count in the
      // check below.
      CloseAdHocsSessions();
      string initialDescription = "";

      if (currentSquad != null)
      {
        // A null Collectors makes this comparison false, so no squad is deleted. Example: a
        // running squad with a default description and zero collectors has its GUID string saved
        // for deletion.
        if (Collectors?.Count == 0)
        {
          if (currentSquad.HasDefaultDescription)
          {
            initialDescription = currentSquad.Guid.ToString();
          }
        }

      }

      // The GUID was captured above because currentSquad is cleared here, before the deletion at
      // the end.
      currentSquad = null;

      // The all-targets summary is disposed but not cleared from the field.
      allTargetsSummary?.Dispose();

      lock (summaryInfos)
      {
        foreach (var cs in summaryInfos)
        {
          // Handlers are detached before Dispose so a disposing summary cannot call back into
          // OnSummaryRenamed or OnSummaryChanged.
          cs.SummaryRenamed -= OnSummaryRenamed;
          cs.SummaryChanged -= OnSummaryChanged;
          cs.Dispose();
        }
        summaryInfos.Clear();
      }

      CloseCollectors();

      bgp?.Release();
      // A new semaphore with one free slot replaces the old one for the next squad.
      bgp = new Semaphore(1, 1);

      if (!string.IsNullOrEmpty(initialDescription))
      {
        // The squad is deleted only after its summaries and collectors are closed.
        DeleteSquad(initialDescription);
      }
    }

    public void RenameSquad(string description)
    {
      // Throws if no squad is running, because currentSquad is not checked for null.
      currentSquad.Description = description;
      // The new description is saved to storage before squadListUpdated is raised, so listeners
      // see the saved state.
      sessionDatabase.SquadStorage.UpdateMemory(currentSquad);

      squadListUpdated?.Invoke();
    }

    public void RenameOtherSquad(string squadGuid, string description)
    {
      // An unknown GUID is ignored silently, and squadListUpdated is not raised on this path.
      var squad = sessionDatabase.SquadStorage.LoadPackage(squadGuid);
      if (squad != null)
      {
        squad.Description = description;
        sessionDatabase.SquadStorage.UpdateMemory(squad);
      }
    }
  }
}
