/*
 * Imports a batch of targets and summaries on a background task and reports progress, errors and
 * completion through events. The constructor queues the targets and summaries and wraps the run in
 * a Lazy, so nothing runs until ImportTask.Value or BatchTask is first read. The run has four
 * passes. First it imports each target into a collector. Then it builds each summary from those
 * collectors. Next it attaches time graphs to the summaries. Last it starts the collectors of
 * targets that are not paused. Cancelling through CancelToken makes the run return the partial
 * results it has gathered so far.
 */
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net;

namespace IxdaRex {
	public class WindowSettings : AssistantTree
	{
		/// <summary>
		/// The Lazy runs StartImport at most once, on the first read of Value.
		/// </summary>
		private Lazy<Task<OutlineStream>> importTask;

		/// <summary>
		/// Set from the number of targets at construction and used as the total in status messages.
		/// </summary>
		private int count;

		private readonly string dataFolder;

		private readonly Queue<StreamLayout> pendingTargets;

		private readonly Queue<EditorTable> pendingSummaries;

		private CancellationTokenSource cancelTokenSource;

		private readonly IPingServer pingServer;

		private readonly bool loadWorkspaceData;

		private string lastStatusMessage;

		/// <summary>
		/// Incremented after each target import, whether it succeeded or failed.
		/// </summary>
		private int processedCount;

		public Lazy<Task<OutlineStream>> ImportTask
		{
			get
			{
				return this.importTask;
			}
			private set
			{
				this.importTask = value;
			}
		}

		public Task BatchTask
		{
			get
			{
				// Reading this forces the lazy value, which starts the import if it has not
				// started yet.
				return this.ImportTask.Value;
			}
		}

		public int Count
		{
			get
			{
				return this.count;
			}
			set
			{
				this.count = value;
			}
		}

		public event ImageStream SelectVector;

		public event DriveTree RegisterIcon;

		public event ServerToken SplitSymbol;

		public event MenuItemCollection LoadConnection;

		public CancellationTokenSource CancelToken
		{
			get
			{
				return this.cancelTokenSource;
			}
			private set
			{
				this.cancelTokenSource = value;
			}
		}

		public string LastStatusMessage
		{
			get
			{
				return this.lastStatusMessage;
			}
			private set
			{
				this.lastStatusMessage = value;
			}
		}

		public WindowSettings(string dataFolder, ActionQueue importData, IPingServer pingServer, bool loadWorkspaceData) : base()
		{
			this.cancelTokenSource = new CancellationTokenSource();
			this.pingServer = pingServer;
			this.dataFolder = dataFolder;
			this.Count = importData.Targets.Count<StreamLayout>();
			this.pendingTargets = new Queue<StreamLayout>(importData.Targets);
			this.pendingSummaries = new Queue<EditorTable>(importData.Summaries);
			this.loadWorkspaceData = loadWorkspaceData;
			// Only the factory is stored here; the import starts later, on first access.
			this.ImportTask = new Lazy<Task<OutlineStream>>(new Func<Task<OutlineStream>>(this.StartImport));
		}

		private void OnProgressChanged(IProgressChangedEventArgs args, string targetName)
		{
			string str = args.StatusMessage;
			// A null status message stays null, so LoadConnection is skipped. For example, with
			// processedCount 2, Count 5, target "A" and message "Loading", the text is "3 of 5 :
			// (A) Loading".
			if (str != null)
			{
				str = string.Format("{0} of {1} : ({2}) {3}", this.processedCount + 1, this.Count, targetName, args.StatusMessage);
			}
			string str1 = str;
			if (str1 != null)
			{
				this.LastStatusMessage = str1;
				MenuItemCollection menuItemCollection = this.LoadConnection;
				if (menuItemCollection != null)
				{
					menuItemCollection(str1);
				}
			}
			// Raised even when the message is null, so progress percentages are still forwarded.
			ServerToken serverToken = this.SplitSymbol;
			if (serverToken != null)
			{
				serverToken(new ProgressChangedEventArgs()
				{
					StatusMessage = str1,
					ProgressPercent = args.ProgressPercent
				});
			}
		}

		private OutlineStream RunImport()
		{
			OutlineStream outlineStream = new OutlineStream();
			while (this.pendingTargets.Count > 0)
			{
				// On cancellation the run raises "Cancelling" and returns the results gathered so
				// far instead of throwing.
				if (this.CancelToken.IsCancellationRequested)
				{
					ImageStream imageStream = this.SelectVector;
					if (imageStream != null)
					{
						imageStream("Cancelling");
					}
					return outlineStream;
				}
				this.CancelToken.Token.ThrowIfCancellationRequested();
				StreamLayout streamLayout = this.pendingTargets.Dequeue();
				// ImportTarget catches its own failures, so a bad target is recorded with its
				// Exception set and the loop continues.
				MethodConverter methodConverter = this.ImportTarget(streamLayout);
				this.processedCount++;
				outlineStream.ImportTargetResults.Add(methodConverter);
				if (methodConverter.Exception != null)
				{
					DriveTree driveTree = this.RegisterIcon;
					if (driveTree != null)
					{
						driveTree(string.Format("Could not start monitoring session {0}.", methodConverter.LegacyTarget.TargetName), methodConverter.Exception);
					}
				}
			}
			// Runs between the target pass and the summary pass; its return value is not used.
			this.pingServer.GetRunningSquad();
			while (this.pendingSummaries.Count > 0)
			{
				if (this.CancelToken.IsCancellationRequested)
				{
					ImageStream imageStream1 = this.SelectVector;
					if (imageStream1 != null)
					{
						imageStream1("Cancelling");
					}
					return outlineStream;
				}
				this.CancelToken.Token.ThrowIfCancellationRequested();
				EditorTable editorTable = this.pendingSummaries.Dequeue();
				ISummary summary;
				// An AllTargets value of 1 selects the shared all-targets summary. Any other value
				// creates a new captioned summary whose hosts are added explicitly below.
				if (editorTable.AllTargets != 1)
				{
					summary = this.pingServer.CreateNewSummary(editorTable.SummaryCaption);
				}
				else
				{
					summary = this.pingServer.GetAllTargetsSummary();
				}
				AssemblyScope assemblyScope = new AssemblyScope()
				{
					Summary = summary,
					LegacySummary = editorTable
				};
				outlineStream.ImportSummaryResults.Add(assemblyScope);
				foreach (StreamType target in editorTable.Targets)
				{
					// Targets are matched by comparing UniqueID with TargetID through
					// ConnectionResolver.SplitSymbol. A target with no result falls back to
					// NetworkEventArgs.wrapperCount.
					MethodConverter methodConverter1 = outlineStream.ImportTargetResults.FirstOrDefault<MethodConverter>((MethodConverter r) => ConnectionResolver.SplitSymbol(r.LegacyTarget.UniqueID, target.TargetID));
					ICollector collector = (methodConverter1 != null ? methodConverter1.Collector : NetworkEventArgs.wrapperCount);
					// A failed import leaves Collector null, so that target is skipped for this
					// summary.
					if (collector != null)
					{
						if (editorTable.AllTargets != 1)
						{
							summary.AddHost(collector.CollectorID, collector.TargetHost.HostID);
						}
						assemblyScope.SummaryItems.Add(new ValueTuple<ICollector, IHost>(collector, collector.TargetHost));
					}
				}
			}
			// Runs after all summaries are built, so the graph lookup below can search targets
			// across every summary.
			foreach (AssemblyScope importSummaryResult in outlineStream.ImportSummaryResults)
			{
				foreach (ToolboxStream timeGraph in importSummaryResult.LegacySummary.TimeGraphs)
				{
					// Takes the first target in any summary whose HostID matches the graph's host.
					// A graph with no such target, or whose target has no collector, is dropped.
					StreamType graphTarget = outlineStream.ImportSummaryResults.SelectMany<AssemblyScope, StreamType>((AssemblyScope s) => s.LegacySummary.Targets).FirstOrDefault<StreamType>((StreamType t) => ConnectionResolver.SplitSymbol(t.HostID, timeGraph.HostID));
					string targetId = (graphTarget != null ? graphTarget.TargetID : null);
					if (targetId != null)
					{
						MethodConverter methodConverter2 = outlineStream.ImportTargetResults.FirstOrDefault<MethodConverter>((MethodConverter r) => ConnectionResolver.SplitSymbol(r.LegacyTarget.UniqueID, targetId));
						if (methodConverter2 != null && methodConverter2.Collector != null)
						{
							importSummaryResult.VisibleTimeGraphs.Add(new ValueTuple<ICollector, IHost>(methodConverter2.Collector, methodConverter2.Collector.TargetHost));
						}
					}
				}
			}
			// Collectors start only after every summary is wired, and only for targets not marked
			// paused.
			foreach (MethodConverter methodConverter3 in 
				from r in outlineStream.ImportTargetResults
				where r.Collector != null && !r.LegacyTarget.TargetPaused
				select r)
			{
				methodConverter3.Collector.Start();
			}
			ImageStream imageStream2 = this.SelectVector;
			if (imageStream2 != null)
			{
				// Raised only when both loops finish without cancellation.
				imageStream2("Finished");
			}
			return outlineStream;
		}

		private MethodConverter ImportTarget(StreamLayout legacyTarget)
		{
			MethodConverter methodConverter;
			// Starts at zero and is passed by reference to DeploymentOptions.SplitSymbol before
			// the trace is created.
			TimeSpan timeSpan = new TimeSpan();
			try
			{
				ICollector collector = NetworkEventArgs.wrapperCount;
				string sessionId = legacyTarget.SplitSymbol();
				try
				{
					// Removes any existing session with this id first. Errors are swallowed so
					// that a missing session does not fail the import.
					this.pingServer.DeleteSession(sessionId);
				}
				catch
				{
				}
				string traceName = string.Format("{0} - {1}", legacyTarget.IP, legacyTarget.TargetName);
				// Folder and file name are joined as plain strings, so dataFolder must already end
				// with a separator. Either one being null becomes empty.
				string dataFile = string.Format("{0}{1}", this.dataFolder ?? string.Empty, legacyTarget.WorkspaceDataFile ?? string.Empty);
				byte[] numArray = null;
				// A new live trace is created when workspace loading is off or
				// DeviceConverter.ClearStream returns false. Otherwise the returned bytes are
				// loaded.
				if (!this.loadWorkspaceData || !DeviceConverter.ClearStream(dataFile, out numArray))
				{
					// An invalid IP makes IPAddress.Parse throw, and that exception is recorded by
					// the catch below.
					IPAddress pAddress = IPAddress.Parse(legacyTarget.IP);
					IPingServer server = this.pingServer;
					DeploymentOptions.SplitSymbol(ref timeSpan);
					collector = this.pingServer.GetCollectorByID(server.CreateNewTrace(traceName, pAddress, legacyTarget.Dns, null, timeSpan, sessionId, false));
				}
				else
				{
					IProgressInfo progressInfo = this.pingServer.CreateProgressInfo();
					progressInfo.ProgressChanged += (IProgressChangedEventArgs e) => this.OnProgressChanged(e, legacyTarget.TargetName);
					// Cancelling the token while the load runs calls Cancel on whatever
					// progressInfo holds when the callback fires.
					this.CancelToken.Token.Register(() =>
					{
						if (progressInfo != null)
						{
							progressInfo.Cancel();
						}
					});
					// Result blocks this background thread until the load completes. A faulted
					// load surfaces as an exception and is caught below.
					string result = this.pingServer.LoadPP2(numArray, progressInfo.LoaderID, -1, true, sessionId, traceName).Result;
					// The cancellation callback reads the captured variable, so after this line it
					// acts on AddinHelper.wrapperCount rather than the loader.
					progressInfo = AddinHelper.wrapperCount;
					this.CancelToken.Token.ThrowIfCancellationRequested();
					collector = this.pingServer.GetCollectorByID(result);
				}
				this.CancelToken.Token.ThrowIfCancellationRequested();
				collector.SetPersistenceMode(SessionPersistenceMode.PersistLocally);
				methodConverter = new MethodConverter()
				{
					LegacyTarget = legacyTarget,
					Collector = collector
				};
			}
			catch (Exception exception)
			{
				// Any exception, including cancellation, yields a result with Collector left null.
				methodConverter = new MethodConverter()
				{
					LegacyTarget = legacyTarget,
					Exception = exception
				};
			}
			return methodConverter;
		}

		private Task<OutlineStream> StartImport()
		{
			// Runs the whole import on the thread pool so that reading ImportTask does not block
			// the caller.
			return Task.Run<OutlineStream>(new Func<OutlineStream>(this.RunImportInBackground));
		}

		private OutlineStream RunImportInBackground()
		{
			return this.RunImport();
		}
	}
}
