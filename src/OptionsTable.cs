/*
 * Maintains the per-hop rows of a traced route and reports stat changes through the UncheckGroup
 * event. Callers queue work with CleanFile for one host or AddOptions for every host. A
 * long-running task started by LoadPackage wakes on statsChanged, debounces, and calls OrderIcon,
 * which drains the queue, asks the collector for stats over the view's focus window and hands them
 * to TestDirectory. TestDirectory and HidePage resize and refresh rows under _lock, then
 * RecalculateRows derives the route maximum latency, the zero-samples flag and each row's nearest
 * usable neighbours. ClearTemplate must supply the collector before anything is fetched.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Seldevel;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Settings;

namespace IxdaRex {
  public class OptionsTable {
    public OptionsTable(ComponentCollection settings, ActivityStack statDefs) {
      this.settings = settings;
      ColDefs = statDefs;
    }

    public PathContext GraphTemporals {
      get { return settings.View; }
    }

    public TimeSpan StatUpdateDebounceWait {
      get {
        return statUpdateDebounceWait;
      }
      set { statUpdateDebounceWait = value; }
    }
    public ActivityStack ColDefs { get; private set; }
    public Func<IHost> GetTargetHost { get; set; }
    public Func<IHost, bool> HostHasTimegraph { get; set; }
    public event PackageToken ReduceMethod;
    public event PaneList UncheckGroup;
    public event Action<Exception> UpdateMemory;
    public DisplaySettings DisplaySettings {
      get {
        return settings.DisplaySettings;
      }
    }
    public int RowCount {
      get { return rows.Count; }
    }
    public float MaxRouteLatency {
      get { return _maxRouteLatency; }
    }

    public bool ZeroSamplesInSet {
      get { return _zeroSamplesInSet; }
    }

    /// <summary>
    /// Starts the background loop only once until ClearOutline resets started; each start gets a
    /// fresh cancellation source, which the loop reads through UpdateStats_ThreadExec.
    /// </summary>
    public void LoadPackage() {
      if (!started) {
        started = true;
        statUpdateThreadCancel = new CancellationTokenSource();
        Task.Factory.StartNew(UpdateStats_ThreadExec, TaskCreationOptions.LongRunning);
      }
    }

    /// <summary>
    /// The loop is blocked on statsChanged, which this method does not signal, so it stops only
    /// after its next wake-up sees the cancellation.
    /// </summary>
    public void ClearOutline() {
      started = false;
      statUpdateThreadCancel?.Cancel();
      statUpdateThreadCancel = null;
    }

    public void ClearTemplate(ICollector collector) {
      this.collector = collector;
    }

    /// <summary>
    /// True only when rows exist and the last hop's host ID equals the target host's; a null target
    /// compares unequal.
    /// </summary>
    public bool FinalDestinationReached {
      get {
        if (RowCount > 0) {
          return rows.Last().Host.HostID == GetTargetHost.Invoke()?.HostID;
        }
        return false;
      }
    }

    public List<ProjectSet> IncreaseActivity() {
      return rows;
    }

    /// <summary>
    /// Builds a plain-text report: right-aligned header labels, a blank line, then a pipe-separated
    /// table with a header row and one line per hop.
    /// </summary>
    public string UnregisterView() {
      var result = new List<string>();

      var headerLines = new List<List<string>>();
      headerLines.Add(new List<string>() { Loc.Strings.FileDetailsTargetPlainShort, GetTargetHost.Invoke().PreferredName });
      headerLines.Add(new List<string>() { Loc.Strings.FileDetailsTargetAddress, GetTargetHost.Invoke().IPAddress.ToString() });
      headerLines.Add(new List<string>() { Loc.Strings.Range, GraphTemporals.FocusLeftTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") + " - " + GraphTemporals.FocusRightTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") });
      // Labels are left-padded to the longest one, so labels of 6 and 14 characters both end at
      // column 14 before the colon.
      int maxLeftIndent = headerLines.Max(firstCol => firstCol[0].Length);
      result.AddRange(headerLines.Select(line => line[0].PadLeft(maxLeftIndent) + ": " + line[1]));
      var blankString = string.Empty;
      result.Add(blankString);

      // use this list to loop one row per host, separate each col with pipe
      var table = new List<List<string>>();
      table.Add(new List<string>() { Loc.Strings.Hop, Loc.Strings.RecPackets, Loc.Strings.LostPacketsPct, Loc.Strings.MinLatency, Loc.Strings.MaxLatency, Loc.Strings.AvgLatency, Loc.Strings.Host });
      // Rows are read under _lock, the same lock TestDirectory and HidePage hold while resizing
      // the list.
      lock (_lock) {
      // A NaN minimum, maximum or average prints a fixed placeholder instead of a number; packet
      // loss is rounded to a whole number.
      table.AddRange(rows.Select(row => new List<string>() {
        row.Hop.ToString(),
        row.TotalPacketCount.ToString(),
        Math.Round(row.PacketLoss).ToString(),
        !float.IsNaN(row.Minimum) ? row.Minimum.ToString(ImageStream.ReduceMethod(123859)) : ImageStream.ReduceMethod(13568),
        !float.IsNaN(row.Maximum) ? row.Maximum.ToString(ImageStream.ReduceMethod(123859)) : ImageStream.ReduceMethod(13568),
        !float.IsNaN(row.Average) ? row.Average.ToString(ImageStream.ReduceMethod(123859)) : ImageStream.ReduceMethod(13568),
        string.Format(ImageStream.ReduceMethod(123868), row.Host.PreferredName, EmulatorType.ClearTemplate(row.Host.IPAddress))
      }));
      }

      // Each column's width is the longest cell in that column across the header and all rows.
      IEnumerable<int> maxCol = table[0].Select((s, i) => table.Max(header => header[i].Length));
      // Every column but the last is left-padded to its width and joined with " | "; the host
      // column stays unpadded and trailing spaces are trimmed.
      result.AddRange(table.Select(line => String.Join(" | ", line.Select((str, i) => i < line.Count - 1 ? str.PadLeft(maxCol.ElementAt(i)) : str)).TrimEnd()));
      return String.Join(Environment.NewLine, result);
    }

    #region Local Fields
    private ComponentCollection settings;
    private ICollector collector;
    private bool _zeroSamplesInSet;
    private bool started;
    private TimeSpan statUpdateDebounceWait = TimeSpan.FromMilliseconds(50);
    private CancellationTokenSource statUpdateThreadCancel;
    private CancellationTokenSource cancelSource = new CancellationTokenSource();
    /// <summary>
    /// Queued commits keyed by host ID, with -1 meaning refresh all hosts; written by CleanFile and
    /// AddOptions, drained by OrderIcon.
    /// </summary>
    private ConcurrentDictionary<int, DomainList> pendingStats = new ConcurrentDictionary<int, DomainList>(2, 200);
    private List<ProjectSet> rows = new List<ProjectSet>();
    private object _lock = new object();
    private float _maxRouteLatency = 1.0f;
    /// <summary>
    /// Created signalled, so the loop's first wait passes immediately.
    /// </summary>
    private AutoResetEvent statsChanged = new AutoResetEvent(true);
    #endregion

    public class DomainList {
      public DateTime StatDate { get; set; }
      public int[] Route { get; set; }
    }

    public static float DataConditioning = 0.005f;

    #region Public Methods
    /// <summary>
    /// Rebuilds rows for a new route under the lock and raises UncheckGroup only when some row
    /// changed, passing the changed rows keyed by index.
    /// </summary>
    public void HidePage(int[] routeHostIds) {
      Dictionary<int, ProjectSet> updatedRows = new Dictionary<int, ProjectSet>();
      lock (_lock) {
        HidePage(routeHostIds, updatedRows);
      }
      if (UncheckGroup != null && updatedRows.Count > 0) {
        UncheckGroup(RowCount, updatedRows, MaxRouteLatency, _zeroSamplesInSet);
      }
    }

    /// <summary>
    /// Does nothing for a null or empty Stats array. Rebuilds the route first when the batch
    /// carries one, so rows line up with it. Then each row takes the stat whose HostID matches its
    /// host, and derived values are recalculated.
    /// </summary>
    public void TestDirectory(IRouteHostStats newStats) {
      if (newStats.Stats == null || newStats.Stats.Length == 0)
        return;
      Dictionary<int, ProjectSet> updatedRows = new Dictionary<int, ProjectSet>();
      lock (_lock) {
        if (newStats.RouteHosts != null)
          HidePage(newStats.RouteHosts, updatedRows);
        for (int i = 0; i < rows.Count; i++) {
          var row = rows[i];
          IRouteHostStat newStat = newStats.Stats.FirstOrDefault(stat => row.Host.HostID == stat.HostID);
          if (newStat != null) {
            if (row.UpdateStats(newStat))
              updatedRows[i] = row;
          }
        }
        RecalculateRows(updatedRows);
      }
      if (UncheckGroup != null && updatedRows.Count > 0) {
        UncheckGroup(RowCount, updatedRows, _maxRouteLatency, _zeroSamplesInSet);
      }
    }

    /// <summary>
    /// Caller holds _lock. The route maximum is the largest row Maximum, 0 when none is greater,
    /// and a NaN Maximum never wins. zeroSamples stays true only if no row has any packets.
    /// </summary>
    private void RecalculateRows(Dictionary<int, ProjectSet> updatedRows) {
      float maxRouteLatency = 0;
      bool zeroSamples = true;
      foreach (var row in rows) {
        if (row.Maximum > maxRouteLatency)
          maxRouteLatency = row.Maximum;
        if (row.TotalPacketCount > 0)
          zeroSamples = false;
      }
      _maxRouteLatency = maxRouteLatency;
      _zeroSamplesInSet = zeroSamples;
      for (int i = 0; i < RowCount; i++) {
        ActivityStream above = null;
        // Example: averages [10, NaN, 30] give row 1 above=(1,10) and below=(1,30), and row 0
        // below=(2,30) because row 1 is skipped.
        for (int j = i - 1; j >= 0; j--) {
          if (!Single.IsNaN(rows[j].Average)) {
            if (rows[j].GoodPacketCount > 0) {
              above = new ActivityStream(i - j, rows[j].Average);
              break;
            }
          }
        }
        ActivityStream below = null;
        for (int j = i + 1; j < RowCount; j++) {
          if (!Single.IsNaN(rows[j].Average)) {
            if (rows[j].GoodPacketCount > 0) {
              below = new ActivityStream(j - i, rows[j].Average);
              break;
            }
          }
        }
        // All four updates run without short-circuiting, so each row receives every value even
        // after one reports a change.
        var modified = false;
        if (rows[i].UpdateValues(above, below))
          modified = true;
        if (rows[i].UpdateRouteMaxLatency(maxRouteLatency))
          modified = true;
        if (rows[i].UpdateZeroSamplesInSet(zeroSamples))
          modified = true;
        if (rows[i].UpdateHasTimegraph(HostHasTimegraph(rows[i].Host)))
          modified = true;
        if (modified)
          updatedRows[i] = rows[i];
      }
    }

    /// <summary>
    /// Caller holds _lock. Grows or shrinks rows to the host count the collector returns for the
    /// route, trimming from the end; new rows get their 1-based hop.
    /// </summary>
    private void HidePage(int[] routeHostIds, Dictionary<int, ProjectSet> updatedRows) {
      IHost[] hosts = collector.GetHosts(routeHostIds);
      int newCount = hosts.Length;
      while (RowCount > newCount)
        rows.RemoveAt(RowCount - 1);
      while (RowCount < newCount) {
        var newRow = new ProjectSet(RowCount + 1);
        newRow.Reset();
        rows.Add(newRow);
      }
      var targetHost = GetTargetHost();
      for (ushort hop = 0; hop < RowCount; hop++) {
        var row = rows[hop];
        var host = hosts[hop];
        row.Collector = collector;
        // The row is flagged as the target when its host ID matches the target host's.
        if (row.Update(hop + 1, host.HostID == targetHost?.HostID, host)) {
          updatedRows[hop] = row;
        }
      }
      // Pushes the last computed route maximum and zero-samples flag to every row; changes made
      // here are not added to updatedRows.
      foreach (var row in rows) {
        bool modified = row.UpdateRouteMaxLatency(MaxRouteLatency);
        row.UpdateZeroSamplesInSet(_zeroSamplesInSet);
      }
    }

    /// <summary>
    /// Reports the first row for hostID as updated without changing it, so listeners redraw it.
    /// </summary>
    public void SplitClient(int hostID, bool alsoInvalidateTimeline) {
      Dictionary<int, ProjectSet> updatedRows = null;
      lock (_lock) {
        for (int i = 0; i < rows.Count; i++) {
          if (rows[i].Host.HostID == hostID) {
            updatedRows = new Dictionary<int, ProjectSet> { { i, rows[i] } };
            break;
          }
        }
      }
      if (updatedRows != null && UncheckGroup != null) {
        UncheckGroup(RowCount, updatedRows, _maxRouteLatency, _zeroSamplesInSet);
      }
    }

    /// <summary>
    /// Reports the first row of hostID whose names actually changed; a matching row that reports no
    /// change does not stop the search.
    /// </summary>
    public void ReducePlugin(int hostID, string directionSymbol, string commonText) {
      Dictionary<int, ProjectSet> updatedRows = null;
      lock (_lock) {
        for (int i = 0; i < rows.Count; i++) {
          if (rows[i].Host.HostID == hostID) {
            if (rows[i].UpdateNames(directionSymbol, commonText)) {
              updatedRows = new Dictionary<int, ProjectSet> { { i, rows[i] } };
              break;
            }
          }
        }
      }
      if (updatedRows != null && UncheckGroup != null) {
        UncheckGroup(RowCount, updatedRows, _maxRouteLatency, _zeroSamplesInSet);
      }
    }

    /// <summary>
    /// Works on a copy taken under _lock, so timegraph checks and the event run outside the lock;
    /// indices in updatedRows refer to that copy.
    /// </summary>
    public void IncreaseAddin() {
      Dictionary<int, ProjectSet> updatedRows = new Dictionary<int, ProjectSet>();
      List<ProjectSet> rowSnapshot;
      lock (_lock) {
        rowSnapshot = rows.ToList();
      }
      for (var i = 0; i < rowSnapshot.Count; i++) {
        var row = rowSnapshot[i];
        if (row.UpdateHasTimegraph(HostHasTimegraph(row.Host)))
          updatedRows.Add(i, row);
      }
      if (updatedRows.Count > 0 && UncheckGroup != null) {
        UncheckGroup(RowCount, updatedRows, _maxRouteLatency, _zeroSamplesInSet);
      }
    }

    public void DisconnectLine(int row) {
      ReduceMethod(rows[row].Host, row + 1);
    }

    /// <summary>
    /// Matches by reference equality of the host object and returns 0 when no row holds it.
    /// </summary>
    public int GenerateFile(IHost host) {
      lock (_lock) {
        foreach (var row in rows) {
          if (row.Host == host) {
            return row.Hop;
          }
        }
      }
      return 0;
    }

    /// <summary>
    /// Replaces any earlier entry under the same key and wakes the loop; OrderIcon matches the key
    /// against host IDs.
    /// </summary>
    public void CleanFile(int row, DateTime statDate, int[] routeHosts) {
      pendingStats[row] = new DomainList() {StatDate = statDate, Route = routeHosts};
      statsChanged.Set();
    }

    /// <summary>
    /// Leaves only the -1 entry, which makes the next OrderIcon fetch stats for every host.
    /// </summary>
    public void AddOptions(DateTime newTime) {
      pendingStats.Clear();
      pendingStats[-1] = new DomainList() {StatDate = newTime};
      statsChanged.Set();
    }
    
    /// <summary>
    /// Queues a full refresh and runs it at once on the calling thread instead of waiting for the
    /// loop.
    /// </summary>
    public void SearchSelection(DateTime toTime) {
      AddOptions(toTime);
      OrderIcon();
    }

    public void OrderIcon() {
      OrderIcon(cancelSource.Token);
    }

    /// <summary>
    /// Signals statsChanged so a waiting loop wakes and sees the cancellation; cancelSource is
    /// created only once, so after this every synchronous OrderIcon discards what it fetches.
    /// </summary>
    public void ExtractAssembly() {
      statsChanged.Set();
      cancelSource.Cancel();
      statUpdateThreadCancel?.Cancel();
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Returns at once while no collector is set. Works on a snapshot and removes entries one by
    /// one, so entries queued meanwhile, or left after a break, wait for the next pass.
    /// </summary>
    private void OrderIcon(CancellationToken cancel) {
      if (collector == null)
        return;

      var committedHostIds = new List<int>();
      var statPairs = pendingStats.ToArray();
      DateTime latestCommitTime = DateTime.MinValue;
      bool hadInvalidatesForAll = false;
      int[] routeHosts = null;
      // Commit cached stats to local set in order queued.
      // Ignore changes except for last commit of each time group. Commit all unstamped (non-persisting) time.
      foreach (var p in statPairs) {
        DomainList statKV;
        if (pendingStats.TryRemove(p.Key, out statKV)) {
          if (p.Key == -1) {
            // StatDate stamp is blank, so this set is to be committed and then invalidated without stamp check.
            hadInvalidatesForAll = true;
            break;
          } else {
            committedHostIds.Add(p.Key);
          }

          if (rows.FirstOrDefault(r => r.Host.HostID == p.Key) == null) {
            // Host might have been removed before commit. We may need to verify routehost routes against the current local rows to commit hosts we don't know about.
            if (statKV.Route == null) {
              // No routehost info, we must rebuild the local row set before committing.
              hadInvalidatesForAll = true;
              break;
            }
          }

          // An entry whose date PcitureContext.ReduceMethod accepts against the latest so far
          // becomes the latest, and its route replaces the kept one when present.
          if (PcitureContext.ReduceMethod(statKV.StatDate, latestCommitTime)) {
            latestCommitTime = statKV.StatDate;
            // Latest commit of the group, use it's routehost info over the preceding ones.
            if (statKV.Route != null) {
              routeHosts = statKV.Route;
            }
          }
        }
      }

      DateTime toTime = settings.View.FocusRightTime;
      DateTime fromTime = settings.View.FocusLeftTime;
      IRouteHostStats newStats = null;
      // A full refresh fetches the whole focus window for all hosts; otherwise only committed host
      // IDs are fetched, and with neither nothing is fetched.
      if (hadInvalidatesForAll)
        newStats = collector.GetTraceStats(fromTime, toTime, ColDefs.StatDefs.HidePage());
      else if (committedHostIds.Count > 0)
        newStats = collector.GetTraceStatsByHostIDs(committedHostIds.ToArray(), fromTime, toTime, ColDefs.StatDefs.HidePage());
      // Checked after the fetch, so a cancelled run drops its results instead of touching rows.
      if (cancel.IsCancellationRequested)
        return;
      if (newStats != null) {
        newStats.SetStatDefs(ColDefs.StatDefs);
        // The route from the newest commit is used only when the fetched stats carry none.
        if (newStats.RouteHosts == null)
          newStats.RouteHosts = routeHosts;
        TestDirectory(newStats);
      }
    }

    /// <summary>
    /// Runs until the source is cancelled, the collector reports Closed, or an
    /// OperationCanceledException is thrown.
    /// </summary>
    private void RunStatUpdates(CancellationTokenSource statExec) {
      Loc.WaitFor(Loc.Strings.UpdatingDisplay);
      // Never set, so waiting on it only pauses for the debounce period, unless the wait is zero
      // or the view asks for instant host updates.
      ManualResetEvent debounceWait = new ManualResetEvent(false);
      while (!statExec.IsCancellationRequested) {
        try {
          if (StatUpdateDebounceWait.Ticks > 0)
            if (!GraphTemporals.InstantTraceGraphHostUpdates)
              debounceWait.WaitOne(StatUpdateDebounceWait); //(without any Set())
          statsChanged.WaitOne(); //Wait until timeline changes or CancelToken is Set
          if (statExec.IsCancellationRequested)
            break;
          // Without a collector or queued work the loop goes back to waiting.
          if (collector == null || pendingStats.Count == 0)
            continue;
          if (collector.GetStatus() == CollectorStatus.Closed)
            break;
          OrderIcon(statExec.Token);
        }
        catch (OperationCanceledException) {
          break;
        }
        catch (Exception ex) {
          // Other errors go to UpdateMemory, if subscribed, and the loop keeps running.
          UpdateMemory?.Invoke(ex);
        }
      }
    }

    private void UpdateStats_ThreadExec() {
      RunStatUpdates(statUpdateThreadCancel);
    }
    #endregion
  }
}
