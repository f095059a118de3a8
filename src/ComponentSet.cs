/*
 * Imports a workspace's targets and summaries into a ping server on a background task, reporting
 * progress and results through events. The constructor copies the targets and summaries into
 * queues. Reading ImportTask.Value (or BatchTask) starts ImportAll on the thread pool. ImportAll
 * first gives each target a collector, recording a failure instead where one occurs. It then
 * builds the summaries from those collectors, attaches their time graphs and starts the unpaused
 * collectors. Cancelling CancelToken stops the work between items, and the partial results are
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;
using Seldevel.ViewModel;

namespace IxdaRex
{
	public class ComponentSet : XmlFileOptions
	{
		private Lazy<Task<EmulatorScope>> importTask;
		private int count;
		private readonly string sourcePath;
		/// <summary>
		/// Drained by ImportAll as each item is processed.
		/// </summary>
		private readonly Queue<DialogSet> pendingTargets;
		private readonly Queue<ConditionCollection> pendingSummaries;
		private readonly IPingServer pingServer;
		private readonly bool loadSavedData;
		private string lastStatusMessage;
		/// <summary>
		/// Number of targets already finished. Progress messages show it plus one, so while the
		/// third target loads it is 2 and the message shows 3 of Count.
		/// </summary>
		private int processedCount;
		private CancellationTokenSource cancelToken = new();

		public ComponentSet(string sourcePath, TreeNodeType workspace, IPingServer pingServer, bool loadSavedData)
		{
			this.pingServer = pingServer;
			this.sourcePath = sourcePath;
			Count = workspace.Targets.Count();
			pendingTargets = new Queue<DialogSet>(workspace.Targets);
			pendingSummaries = new Queue<ConditionCollection>(workspace.Summaries);
			this.loadSavedData = loadSavedData;
			// Nothing runs until the Lazy's Value is first read. The default Lazy thread-safety
			// mode guarantees only one import task is ever created.
			ImportTask = new Lazy<Task<EmulatorScope>>(StartImport);
		}

		public Lazy<Task<EmulatorScope>> ImportTask { get => importTask; private set => importTask = value; }
		/// <summary>
		/// Reading this starts the import if it has not started yet.
		/// </summary>
		public Task BatchTask => ImportTask.Value;

		public int Count
		{
			get => count;
			set => count = value;
		}

		public event BitmapDictionary LoadPackage;

		public event SymbolProvider UpdateMemory;

		public event TextFileStack ReduceMethod;

		public event OptionsLayout UncheckGroup;

		public CancellationTokenSource CancelToken { get => cancelToken; private set => cancelToken = value; }

		public string LastStatusMessage { get => lastStatusMessage; private set => lastStatusMessage = value; }

		/// <summary>
		/// A null status message is still forwarded with its percent to ReduceMethod.
		/// LastStatusMessage and UncheckGroup see only non-null, formatted messages.
		/// </summary>
		private void OnProgressChanged(IProgressChangedEventArgs args, string targetName)
		{
			string a = args.StatusMessage;
			if (a != null)
				a = string.Format(ImageStream.ReduceMethod(13891), processedCount + 1, Count, targetName, args.StatusMessage);

			if (a != null)
			{
				LastStatusMessage = a;
				UncheckGroup?.Invoke(a);
			}

			ReduceMethod?.Invoke(new ProgressChangedEventArgs { StatusMessage = a, ProgressPercent = args.ProgressPercent });
		}

		private EmulatorScope ImportAll()
		{
			EmulatorScope results = new();

			while (pendingTargets.Count > 0)
			{
				// A cancelled run raises LoadPackage and returns what was built so far. The throw
				// below fires only if cancellation arrives between these two checks.
				if (CancelToken.IsCancellationRequested)
				{
					LoadPackage?.Invoke(ImageStream.ReduceMethod(13964));
					return results;
				}

				CancelToken.Token.ThrowIfCancellationRequested();

				DialogSet entry = pendingTargets.Dequeue();
				// ImportTarget does not throw. A failed target comes back with Exception set and
				// no Collector, yet is still added to the results.
				SymbolFactory cmdResult = ImportTarget(entry);
				processedCount++;

				results.ImportTargetResults.Add(cmdResult);

				if (cmdResult.Exception != null)
				{
					UpdateMemory?.Invoke(string.Format(ImageStream.ReduceMethod(13997), cmdResult.LegacyTarget.TargetName),
						cmdResult.Exception);
				}
			}

			ISquad squad = pingServer.GetRunningSquad();

			while (pendingSummaries.Count > 0)
			{
				if (CancelToken.IsCancellationRequested)
				{
					LoadPackage?.Invoke(ImageStream.ReduceMethod(13964));
					return results;
				}

				CancelToken.Token.ThrowIfCancellationRequested();

				ConditionCollection summaryToCreate = pendingSummaries.Dequeue();

				// When AllTargets is 1, the server's existing all-targets summary is reused and
				// hosts are not added to it. Otherwise a new captioned summary gets each
				// collector's host.
				ISummary summary = summaryToCreate.AllTargets == 1
					? pingServer.GetAllTargetsSummary()
					: pingServer.CreateNewSummary(summaryToCreate.SummaryCaption);

				AssistantSerializer cmdSummaryResult = new() { Summary = summary, LegacySummary = summaryToCreate };
				results.ImportSummaryResults.Add(cmdSummaryResult);

				foreach (EmulatorInvoker inCmdSummary in summaryToCreate.Targets)
				{
					// Summary entries match targets by UniqueID. Targets that failed or were not
					// imported have no collector and are skipped.
					SymbolFactory inCmdResult =
						results.ImportTargetResults.FirstOrDefault(r =>
							r.LegacyTarget.UniqueID == inCmdSummary.TargetID);

					ICollector collector = inCmdResult?.Collector;

					if (collector != null)
					{
						if (summaryToCreate.AllTargets != 1)
							summary.AddHost(collector.CollectorID, collector.TargetHost.HostID);

						cmdSummaryResult.SummaryItems.Add((collector, collector.TargetHost));
					}
				}
			}

			// Runs only after every summary exists. Each graph's HostID is looked up across the
			// targets of all summaries, and the first match wins.
			foreach (AssistantSerializer summaryResult in results.ImportSummaryResults)
			{
				foreach (MenuItemOptions graphToAdd in summaryResult.LegacySummary.TimeGraphs)
				{
					string targetId = results.ImportSummaryResults.SelectMany(s => s.LegacySummary.Targets)
						.FirstOrDefault(t => t.HostID == graphToAdd.HostID)?.TargetID;

					if (targetId != null)
					{
						SymbolFactory inCmdResult =
							results.ImportTargetResults.FirstOrDefault(r => r.LegacyTarget.UniqueID == targetId);

						ICollector collector = inCmdResult?.Collector;

						if (collector != null)
							summaryResult.VisibleTimeGraphs.Add((collector, collector.TargetHost));
					}
				}
			}

			// Only targets that imported successfully and are not marked paused are started.
			foreach (SymbolFactory inCmdResult in results.ImportTargetResults.Where(r => r.Collector != null && !r.LegacyTarget.TargetPaused))
				inCmdResult.Collector.Start();

			LoadPackage?.Invoke(ImageStream.ReduceMethod(14040));

			return results;
		}

		private SymbolFactory ImportTarget(DialogSet target)
		{
			try
			{
				ICollector returnCollector;
				// Any earlier session with this id is deleted first. Errors from that are
				// swallowed so the import goes on.
				string sessionId = target.ReduceMethod();

				try
				{
					string result = pingServer.DeleteSession(sessionId);
				}
				catch
				{
				}

				string traceName = string.Format(ImageStream.ReduceMethod(8371), target.IP, target.TargetName);
				string sourceInfo = string.Format(ImageStream.ReduceMethod(14071), sourcePath ?? string.Empty,
					target.WorkspaceDataFile ?? string.Empty);

				// Saved data is used only when loading is enabled and a packet is found for this
				// source and data file. Otherwise a fresh trace is created.
				if (loadSavedData && PcitureScope.UnregisterView(sourceInfo, out byte[] packet))
				{
					IProgressInfo progress = pingServer.CreateProgressInfo();

					progress.ProgressChanged += args => OnProgressChanged(args, target.TargetName);

					// Cancelling the token cancels the in-progress load.
					CancellationTokenRegistration registration = CancelToken.Token.Register(() => progress?.Cancel());

					// Result blocks this pool thread until loading finishes. A faulted load
					// surfaces as an AggregateException that the outer catch records.
					string loaderId = pingServer.LoadPP2(packet, progress.LoaderID, -1, true, sessionId, traceName)
						.Result;

					progress = null;

					CancelToken.Token.ThrowIfCancellationRequested();

					returnCollector = pingServer.GetCollectorByID(loaderId);
				}
				else
				{
					// An IP string that cannot be parsed throws FormatException, which is recorded
					// as this target's failure.
					string trId = pingServer.CreateNewTrace(traceName, IPAddress.Parse(target.IP), target.Dns, null,
						default, sessionId, false);

					returnCollector = pingServer.GetCollectorByID(trId);
				}

				// A cancellation here becomes an OperationCanceledException, recorded for this
				// target. The next loop check in ImportAll then returns.
				CancelToken.Token.ThrowIfCancellationRequested();

				Task config = returnCollector.SetPersistenceMode(SessionPersistenceMode.PersistLocally);

				return new SymbolFactory
				{
					LegacyTarget = target,
					Collector = returnCollector
				};
			}
			catch (Exception e)
			{
				// Every exception, cancellation included, is turned into a result rather than
				// propagated.
				return new SymbolFactory
				{
					LegacyTarget = target,
					Exception = e
				};
			}
		}

		private Task<EmulatorScope> StartImport() => Task.Run(RunImport);

		private EmulatorScope RunImport() => ImportAll();
	}

	public class EmulatorScope
	{
		private List<SymbolFactory> targetResults = new();
		private List<AssistantSerializer> summaryResults = new();

		public List<SymbolFactory> ImportTargetResults { get => targetResults; private set => targetResults = value; }

		public List<AssistantSerializer> ImportSummaryResults { get => summaryResults; private set => summaryResults = value; }
	}

	/// <summary>
	/// Outcome for one target. ImportTarget sets either Collector or Exception, never both.
	/// </summary>
	public class SymbolFactory
	{
		private DialogSet legacyTarget;
		private ICollector collector;
		private Exception exception;
		private List<IHost> visibleTimeGraphs = new();

		public DialogSet LegacyTarget { get => legacyTarget; set => legacyTarget = value; }

		public ICollector Collector { get => collector; set => collector = value; }

		public Exception Exception { get => exception; set => exception = value; }

		public List<IHost> VisibleTimeGraphs { get => visibleTimeGraphs; private set => visibleTimeGraphs = value; }
	}
}
