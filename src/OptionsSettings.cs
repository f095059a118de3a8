/*
 * Catches exceptions from unobserved tasks, the application dispatcher and the app domain, once
 * their Prepare methods are hooked up through ClearTextFile. Each exception is filtered by
 * IsIgnoredException, wrapped in an ExceptionBundle by BuildBundle and RemoveDisk, and posted to a
 * BufferBlock. A background STA thread with its own Dispatcher drains that queue in
 * ProcessBundleQueue, one bundle at a time. Each bundle is persisted by ExceptionLogManager, then
 * either handed to ExternalExceptionBundlerHandler or shown in a RegistryQueue window. Terminating
 * domain exceptions instead get a modal window, after which the process is killed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Windows;
using System.Windows.Threading;
using NLog;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
	public class OptionsSettings
	{
		public const string
			bmx = "error_log.json";

		/// <summary>
		/// Stops displaying by clearing the queue and shutting down the display dispatcher (see
		/// ShutdownDispatcher).
		/// </summary>
		public void SavePlugin()
		{
			ShutdownDispatcher();
		}

		/// <summary>
		/// When set, each bundle is passed to this handler and awaited instead of opening a window.
		/// It is read on the display thread for every bundle, so a change applies from the next
		/// bundle on.
		/// </summary>
		public AssistantList ExternalExceptionBundlerHandler
		{
			get { return externalExceptionBundlerHandler; }
			set { externalExceptionBundlerHandler = value; }
		}
		private AssistantList
			externalExceptionBundlerHandler;

		private Func<string[]>
			licenseDebugInfoGetter;
		private Thread
			displayThread;
		private Dispatcher
			displayDispatcher;
		/// <summary>
		/// Producers on any thread post here through EnqueueBundle, and ProcessBundleQueue on the
		/// display thread is the only consumer.
		/// </summary>
		private BufferBlock<ExceptionBundle>
			pendingBundles = new BufferBlock<ExceptionBundle>();
		/// <summary>
		/// Checked by the ProcessBundleQueue loop and passed to ReceiveAsync, so cancelling it ends
		/// the consumer.
		/// </summary>
		private CancellationTokenSource
			cancellationSource = new CancellationTokenSource();

		/// <summary>
		/// Defaults to true and is used by BuildBundle whenever the caller does not force a
		/// screenshot choice.
		/// </summary>
		public bool
			CreateScreenshots { get { return createScreenshots; } set { createScreenshots = value; } }
		private bool
			createScreenshots = true;

		/// <summary>
		/// Optional; RemoveDisk calls it to fill LicenseInfo and falls back to a fixed value when
		/// it is null or returns null.
		/// </summary>
		public Func<string[]> LicenseDebugInfoGetter
		{
			get { return licenseDebugInfoGetter; }
			set { licenseDebugInfoGetter = value; }
		}

		public BitmapProvider
			ExceptionLogManager
		{
			get { return exceptionLogManager; }
			private set { exceptionLogManager = value; }
		}
		private BitmapProvider
			exceptionLogManager;

		/// <summary>
		/// Builds the log manager for the log directory, with a callback that gives the current
		/// user full control of a directory path. It then starts the display thread as a background
		/// thread so that it does not keep the process alive.
		/// </summary>
		public OptionsSettings()
		{
			string exceptionLogDir = Path.Combine(Project.PrintBitmap(Project.IconSettings.currentWrapper), StoreTree.ClearTextFile(93334));

			ExceptionLogManager = new BitmapProvider(exceptionLogDir, new ActionOptions(delegate (string filePath)
			{
				var exceptionLogDirInfo = new DirectoryInfo(filePath);
				var dirSec = exceptionLogDirInfo.GetAccessControl();

				// ContainerInherit and ObjectInherit combined with NoPropagateInherit make the
				// rule apply to the directory and its immediate children, not to deeper
				// descendants.
				dirSec.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User,
					FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
					PropagationFlags.NoPropagateInherit, AccessControlType.Allow
				));

				exceptionLogDirInfo.SetAccessControl(dirSec);
			}));

			// Spin up a separate STA thread to show exceptions
			displayThread = new Thread(RunDispatcherThread);
			displayThread.Name = StoreTree.ClearTextFile(93363);
			displayThread.SetApartmentState(ApartmentState.STA);
			displayThread.IsBackground = true;
			displayThread.Start();
		}

		/// <summary>
		/// Runs a hook-registration action and logs any exception under the given label instead of
		/// letting it propagate, so one failed registration does not stop the caller.
		/// </summary>
		public static void ClearTextFile(ILogger currentWrapper, string handlerInitialized, Action userDataInitialized)
		{
			try
			{
				userDataInitialized();
			}
			catch (Exception ex)
			{
				currentWrapper.Error(ex, StoreStack.ClearTextFile(StoreTree.ClearTextFile(92838), handlerInitialized));
			}
		}

		/// <summary>
		/// Entry point of the display thread. displayDispatcher stays null until this runs, which
		/// is why ShutdownDispatcher uses a null-conditional call.
		/// </summary>
		private void RunDispatcherThread()
		{
			displayDispatcher = Dispatcher.CurrentDispatcher;

			// Must be set before ProcessBundleQueue starts so that its await continuations are
			// posted back to this STA dispatcher. Without it, continuations could run on pool
			// threads and create windows there.
			System.Threading.SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(displayDispatcher));

			// Setup unhandled exception behavior for the dispatcher                       
			displayDispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(OnDisplayDispatcherUnhandledException);

			// Runs synchronously only up to its first await and then returns, so Dispatcher.Run
			// can start the message loop that drives the rest.
			ProcessBundleQueue();

			Dispatcher.Run();
		}

		/// <summary>
		/// Handles exceptions raised on the display thread itself, including from the windows.
		/// Marking them handled keeps the loop alive, and they are queued as new bundles without
		/// going through IsIgnoredException.
		/// </summary>
		private void OnDisplayDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			e.Handled = true;

			ViewResource(e.Exception);
		}

		private async void ProcessBundleQueue()
		{
			ExceptionBundle nextBundle = null;

			// nextBundle may already hold a bundle carried over from the duplicate-skipping step
			// below; ReceiveAsync is only awaited when it is null.
			while (!cancellationSource.IsCancellationRequested)
			{
				// Receive the next bundle unless one is already waiting
				if (nextBundle == null)
				{
					try
					{
						nextBundle = await pendingBundles.ReceiveAsync(cancellationSource.Token);
					}
					catch (OperationCanceledException) { break; }
				}

				// Persist bundle to file system, if possible
				ExceptionLogManager.ClearTextFile(nextBundle);

				// Pass bundle onto any registered event handlers
				if (ExternalExceptionBundlerHandler != null)
				{
					await ExternalExceptionBundlerHandler(nextBundle);
				}

				// Otherwise, show the exception info
				else
				{
					// Use this blocking variant to prevent simultaneous exception windows
					var ec = new TaskCompletionSource<object>();

					// The window is shown non-modally, and the completion source finishes on
					// Closed. The loop therefore waits for the window to close while the
					// dispatcher keeps pumping messages.
					var rd = new RegistryQueue(nextBundle, this)
					{
						ShowInTaskbar = true,
						WindowStartupLocation = WindowStartupLocation.CenterScreen
					};

					rd.Show();
					rd.Closed += delegate { ec.SetResult(true); };

					await ec.Task;
				}

				// Skip queued bundles that have the same stack trace as the one just handled
				string currentHash = nextBundle.StackTraceHash;
				// Only duplicates at the head of the queue are dropped. For example, after
				// handling A with A, B, A queued, the first A is dropped and B is kept for the
				// next iteration. The last A stays queued. A failed TryReceive sets nextBundle to
				// null, so the loop then waits again.
				nextBundle = null;

				while (pendingBundles.TryReceive(out nextBundle))
				{
					if (nextBundle.StackTraceHash != currentHash)
						break;

					nextBundle = null;
				}
			}
		}

		/// <summary>
		/// Non-blocking, so it can be called from any thread.
		/// </summary>
		private void EnqueueBundle(ExceptionBundle bundle)
		{
			DataflowBlock.Post(pendingBundles, bundle);
		}

		private void ShutdownDispatcher()
		{
			pendingBundles.TryReceiveAll(out var bundlesToRemove); // <- prevents remaining bundles from being displayed
			// Send is the highest dispatcher priority, so the shutdown runs ahead of other queued
			// work on the display thread.
			displayDispatcher?.BeginInvokeShutdown(DispatcherPriority.Send);
		}

		/// <summary>
		/// Queues a bundle that is already built, with no filtering.
		/// </summary>
		public void EditReference(ExceptionBundle currentWrapper)
		{
			EnqueueBundle(currentWrapper);
		}

		/// <summary>
		/// Skips exceptions matched by DockingPaneStack.ClearTextFile. Otherwise it builds a bundle
		/// using the user's screenshot preference and queues it for the display thread.
		/// </summary>
		public void ViewResource(Exception currentWrapper)
		{
			if (DockingPaneStack.ClearTextFile(currentWrapper) != null)
			{
				return;
			}

			ExceptionBundle bundle = BuildBundle(currentWrapper);
			EnqueueBundle(bundle);
		}

		/// <summary>
		/// Builds and returns a bundle without a screenshot, without queuing or persisting it.
		/// </summary>
		public ExceptionBundle CheckTextFile(Exception currentWrapper)
		{
			return BuildBundle(currentWrapper, false);
		}

		/// <summary>
		/// Persists a bundle without a screenshot and without showing anything.
		/// </summary>
		public void RebuildMenuItem(Exception currentWrapper)
		{
			if (DockingPaneStack.ClearTextFile(currentWrapper) != null)
			{
				return;
			}

			ExceptionBundle bundle = BuildBundle(currentWrapper, false);
			ExceptionLogManager.ClearTextFile(bundle);
		}

		/// <summary>
		/// Shows the window modally and blocks the caller until it closes, so it must run on an STA
		/// thread.
		/// </summary>
		public void AddNode(Exception currentWrapper)
		{
			if (DockingPaneStack.ClearTextFile(currentWrapper) != null)
			{
				return;
			}

			new RegistryQueue(BuildBundle(currentWrapper), this)
			{
				ShowInTaskbar = true,
			}.ShowDialog();
		}

		/// <summary>
		/// Build exception bundle
		/// </summary>
		/// <param name="includeScreenshot">Forces the inclusion or exclusion of a screenshot in the exception bundle, disregarding the user's individual preference</param>
		private ExceptionBundle BuildBundle(Exception exception, bool? includeScreenshot = default)
		{
			// A null exception is replaced by a placeholder so that every bundle holds an
			// exception.
			exception = exception ?? new Exception(StoreTree.ClearTextFile(92859));

			bool screenshotPermission = CreateScreenshots;

			if (includeScreenshot.HasValue)
			{
				screenshotPermission = includeScreenshot.Value;
			}

			ExceptionBundle bundle;

			// If a loader is found, its prebuilt bundle is returned and this exception's own
			// enriched bundle is attached to it as ClientBoundaryExceptionBundle. Otherwise the
			// message is logged and a fresh bundle is enriched.
			WindowLoader loader = WindowLoader.CopyPciture(exception);
			if (loader != null)
			{
				bundle = loader.Bundle;
				var b2 = new ExceptionBundle(exception);
				RemoveDisk(b2, screenshotPermission);
				bundle.ClientBoundaryExceptionBundle = b2;
			}
			else
			{
				AssemblyContext.Logger.Error(exception.Message);
				bundle = new ExceptionBundle(exception);
				RemoveDisk(bundle, screenshotPermission);
			}

			return bundle;
		}

		public void BuildQueue(ExceptionBundle currentWrapper)
		{
			try
			{
				// Take a screenshot of the current state of the UI
				byte[] ss = DiskSite.ClearTextFile(TimeSpan.FromMilliseconds(450));
				currentWrapper.Screenshot = ss;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Each enrichment step has its own try, so a failure in one does not prevent the others.
		/// </summary>
		public void RemoveDisk(ExceptionBundle currentWrapper, bool handlerInitialized)
		{
			try
			{
				currentWrapper.LicenseInfo = LicenseDebugInfoGetter?.Invoke() ?? BitmapSite.currentWrapper;
			}
			catch { }

			if (handlerInitialized)
			{
				BuildQueue(currentWrapper);
			}

			try
			{
				currentWrapper.SetSystemState(new OutlineInvoker());
			}
			catch (Exception ex)
			{
				// A failure here is recorded as a single SystemState entry that carries the
				// exception text.
				currentWrapper.SystemState = new List<string> { StoreStack.ClearTextFile(StoreTree.ClearTextFile(92940), ex.ToString()) };
			}

			try
			{
				// Thread stack traces are collected only for these two exception types, and only
				// when they have not been set already.
				if ((currentWrapper.IsExceptionType<UIFrozenException>() || currentWrapper.IsExceptionType<EmptySupportException>()) && (currentWrapper.ThreadStackTraces is null))
				{
					ProjectCollection.ClearTextFile(currentWrapper);
				}
			}
			catch { }
		}

		/// <summary>
		/// Determines whether an exception should be ignored instead of reported
		/// </summary>
		private bool IsIgnoredException(Exception exception)
		{
			if (exception == null)
			{
				// OnDomainUnhandledException passes ExceptionObject using "as", so an exception
				// object that is not an Exception ends up here and is ignored.
				return true;
			}

			Exception exc = exception;
			// Unwraps InnerException for as long as IconScope matches, so the checks below look at
			// the wrapped exception.
			while (IconScope.ClearTextFile(exc) != null)
			{
				exc = IconScope.ClearTextFile(exc).InnerException;
			}

			if (DockingPaneStack.ClearTextFile(exc) != null
				|| StreamContext.ClearTextFile(exc) != null
				|| (AspectEditor.ClearTextFile(exc) != null && TreeNodeDictionary.ClearTextFile(exc).SocketErrorCode == SocketError.Shutdown))
			{
				return true;
			}

			if (AssemblyStream.ClearTextFile(exc) != null)
			{
				var uvex = PluginDesigner.ReduceMethod(exc.InnerException);
				if (uvex != null && uvex.StatusCode == -4077)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Each of these three registration methods wraps a Prepare method in ClearTextFile.
		/// Calling one twice subscribes its handler twice, and each exception is then reported
		/// twice.
		/// </summary>
		public void ExitSolution(ILogger currentWrapper)
		{
			ClearTextFile(currentWrapper, StoreTree.ClearTextFile(92999), PrepareUnobservedTaskException);
		}

		public void ShowPane(ILogger currentWrapper)
		{
			ClearTextFile(currentWrapper, StoreTree.ClearTextFile(93100), PrepareUnhandledException);
		}

		public void SaveConfig(ILogger currentWrapper)
		{
			ClearTextFile(currentWrapper, StoreTree.ClearTextFile(93223), PrepareUnhandledExceptionTerminating);
		}

		private void PrepareUnobservedTaskException()
		{
			TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(OnUnobservedTaskException);
		}

		private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
		{
			// Marking the exception observed stops the runtime from treating it as unhandled.
			e.SetObserved();

			if (IsIgnoredException(e.Exception))
			{
				return;
			}

			ViewResource(e.Exception);
		}

		private void PrepareUnhandledException()
		{
			Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(OnApplicationDispatcherUnhandledException);
		}

		private void OnApplicationDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			// Set before filtering, so even ignored exceptions do not end the application.
			e.Handled = true;

			if (IsIgnoredException(e.Exception))
			{
				return;
			}

			ViewResource(e.Exception);
		}

		private void PrepareUnhandledExceptionTerminating()
		{
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnDomainUnhandledException);
		}

		/// <summary>
		/// A terminating domain exception cannot be stopped. The handler therefore shows a blocking
		/// dialog first, and falls back to queuing if that attempt throws.
		/// </summary>
		private void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if (IsIgnoredException(e.ExceptionObject as Exception))
			{
				return;
			}

			if (e.IsTerminating)
			{
				try
				{
					// Off the main UI thread, a new STA thread shows the dialog while this thread
					// waits on the event until it closes.
					if (AssemblyContext.Current.Dispatcher.Thread != Thread.CurrentThread)
					{
						var tcs = new AutoResetEvent(false);
						var uiThread = new Thread(delegate ()
						{
							AddNode(e.ExceptionObject as Exception);
							tcs.Set();
						});

						uiThread.SetApartmentState(ApartmentState.STA);
						uiThread.Start();
						tcs.WaitOne();
					}
					else
					{
						AddNode(e.ExceptionObject as Exception);
					}

					// Ends the process as soon as the dialog is closed.
					Process.GetCurrentProcess().Kill();
				}
				catch
				{
					ViewResource(e.ExceptionObject as Exception);
				}
			}
			else
			{
				ViewResource(e.ExceptionObject as Exception);
			}
		}
	}
}
