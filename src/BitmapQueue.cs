/*
 * Turns exceptions from process-wide hooks and from direct calls into bundles and reports them one
 * at a time. CreateBundle fills a bundle with license info, an optional screenshot, system state
 * and, for two exception types, thread stacks, and the result is posted to a BufferBlock. The
 * constructor starts a background STA thread that creates its own Dispatcher and runs
 * ProcessExceptionQueue there. That loop writes each bundle to the exception log, hands it to the
 * client hook or the window, and waits for that before taking the next one. Queued bundles whose
 * stack trace hash matches the one just handled are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Windows;
using System.Windows.Threading;
using Seldevel.ExceptionManagement;
using NLog;

namespace IxdaRex
{
	public partial class BitmapQueue
	{
		public BitmapQueue()
		{
			var exceptionDirectoryPath = Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.keywordsList), ImageStream.ReduceMethod(93334));

			// The log manager gets GrantOwnAccountAccess as a delegate, so it decides when the
			// folder permissions are applied.
			ExceptionLogManager = new FormStack(exceptionDirectoryPath, new ViewProvider(GrantOwnAccountAccess));
			workerThread = new Thread(RunDispatcherThread)
			{
				Name = ImageStream.ReduceMethod(93363)
			};
			// STA is required for the WPF windows that are shown on this thread.
			workerThread.SetApartmentState(ApartmentState.STA);
			// As a background thread it does not keep the process alive on exit.
			workerThread.IsBackground = true;
			// Starting comes after ExceptionLogManager is assigned, because the queue loop on the
			// new thread uses it straight away.
			workerThread.Start();
		}

		#region Public properties

		/// <summary>
		/// ProcessExceptionQueue reads this for every bundle. When it is set, the loop awaits it
		/// instead of showing the window, so a change applies from the next bundle on.
		/// </summary>
		public ContextDesigner ExternalExceptionBundlerHandler
		{
			get => externalExceptionBundlerHandler;
			set => externalExceptionBundlerHandler = value;
		}

		/// <summary>
		/// CreateBundle uses this value unless an override is passed. LoadBitmap and SplitClient
		/// always pass false.
		/// </summary>
		public bool CreateScreenshots
		{
			get => createScreenshots;
			set => createScreenshots = value;
		}

		/// <summary>
		/// When this is null, SymbolType.keywordsList is used, and any exception thrown by the
		/// getter leaves LicenseInfo unset.
		/// </summary>
		public Func<string[]> LicenseDebugInfoGetter
		{
			get => licenseDebugInfoGetter;
			set => licenseDebugInfoGetter = value;
		}

		public FormStack ExceptionLogManager
		{
			get => exceptionLogManager;
			private set => exceptionLogManager = value;
		}

		#endregion

		#region Public methods

		#region Install

		/// <summary>
		/// Logs the failure under the given name instead of rethrowing, so a hook that cannot be
		/// attached, for example with no current WPF Application, does not stop startup.
		/// </summary>
		public static void ReduceMethod(NLog.ILogger logger, string name, Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				logger.Error(ex,
					PackageConverter.ReduceMethod(ImageStream.ReduceMethod(92838),
						name));
			}
		}

		#endregion

		#endregion

		#region Helper methods

		/// <summary>
		///     Gives the process's own account full control of the folder and what it holds.
		/// </summary>
		private static void GrantOwnAccountAccess(string directoryPath)
		{
			var directoryInfo = new System.IO.DirectoryInfo(directoryPath);
			var directorySecurity = directoryInfo.GetAccessControl();
			// The rule is for the current user's SID. ContainerInherit and ObjectInherit pass it
			// to subfolders and files, while NoPropagateInherit limits that to direct children
			// only.
			directorySecurity.AddAccessRule(
				new FileSystemAccessRule(WindowsIdentity.GetCurrent().User,
					FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
					PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
			// The rule added above takes effect only once the changed security is written back
			// here.
			directoryInfo.SetAccessControl(directorySecurity);
		}

		private void RunDispatcherThread()
		{
			// This must run on the worker thread so that the Dispatcher belongs to it.
			dispatcher = Dispatcher.CurrentDispatcher;
			try { SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(dispatcher)); } catch (NotImplementedException) { } // not in Mono's WindowsBase
			// Exceptions raised on this thread are marked handled and queued as reports, so the
			// dispatcher keeps pumping.
			dispatcher.UnhandledException += OnDispatcherUnhandledException;
			// The method is async void, so it runs only until its first await. Its continuations
			// then depend on Dispatcher.Run pumping this thread.
			ProcessExceptionQueue();
			// Blocks until InvokeShutdown is processed, after which the thread ends.
			Dispatcher.Run();
		}

		private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs args)
		{
			args.Handled = true;

			// Unlike the global hooks, this path does not pass through ShouldIgnore.
			TestDirectory(args.Exception);
		}

		private async void ProcessExceptionQueue()
		{
			// The bundle is non-null at the top of the loop when the skip step below left a
			// different bundle behind, so no wait is needed for it.
			Seldevel.ExceptionManagement.ExceptionBundle exceiptionBundle = null;
			while (!cancellationTokenSource.IsCancellationRequested)
			{
				if (exceiptionBundle == null)
				{
					try
					{
						exceiptionBundle = await exceptionQueue.ReceiveAsync(cancellationTokenSource.Token);
					}
					catch (OperationCanceledException)
					{
						// Cancellation ends the loop quietly.
						return;
					}
				}

				// 要放在前面，可以保证一件事：如果exceptionFiles里边有内容，就一定有文件。这样外边逻辑判断时可以少判断文件是否还存在。
				// 如果放在后边，会导致外边逻辑判断时，必须再判断一下文件是否存在，以免被删了
				ExceptionLogManager.ReduceMethod(exceiptionBundle);

				// 让Gui处理
				if (ExternalExceptionBundlerHandler != null) // if user subscribed for Exception handling
				{
					// The next bundle is not taken until the hook's task completes.
					await ExternalExceptionBundlerHandler(exceiptionBundle);
				}
				else
				{
					// Without WPF (Mono, or a build without the window) the bundle stays in the exception log only.
					Task closed = Task.CompletedTask;
					// If ShowExceptionWindow has no implementation, the compiler removes the call
					// and closed stays completed. A FileNotFoundException also leaves it
					// completed, so the loop moves on.
					try { ShowExceptionWindow(exceiptionBundle, ref closed); } catch (FileNotFoundException) { }
					await closed;
				}

				{ // Skip queued reports with the same stack trace; the first different one is handled next

					// The hash is kept here because the variable is reused below.
					var stackTraceHash = exceiptionBundle.StackTraceHash;

					exceiptionBundle = null;
					// TryReceive does not wait. For example, if the handled bundle has hash h1 and
					// the queue holds A(h1), B(h1), C(h2), then A and B are dropped when
					// AspectTable.ReduceMethod reports a match, and C is processed next without
					// waiting.
					while (exceptionQueue.TryReceive(out exceiptionBundle))
					{
						if (!AspectTable.ReduceMethod(exceiptionBundle.StackTraceHash, stackTraceHash))
							break;

						// Resetting to null means that, once the queue is empty, the next
						// iteration waits instead of handling a dropped bundle again.
						exceiptionBundle = null;
					}
				}
			}
		}

		/// <summary>Shows the bug-report window for the bundle; closed completes when it closes (BitmapQueue.ExceptionWindow.cs).</summary>
		partial void ShowExceptionWindow(Seldevel.ExceptionManagement.ExceptionBundle exceiptionBundle, ref Task closed);

		/// <summary>Shows the bug-report window for the bundle as a dialog (BitmapQueue.ExceptionWindow.cs).</summary>
		partial void ShowExceptionDialog(Seldevel.ExceptionManagement.ExceptionBundle exceiptionBundle);

		private void EnqueueBundle(Seldevel.ExceptionManagement.ExceptionBundle bundle)
		{
			// The result of Post is discarded, so a declined bundle is lost silently.
			_ = exceptionQueue.Post(bundle);
		}

		private void Shutdown()
		{
			// Pending bundles are discarded so they are never shown.
			_ = exceptionQueue.TryReceiveAll(out var _);
			// The null check covers a call made before the worker thread has set dispatcher. Send
			// is the highest priority, so the shutdown runs ahead of other queued work.
			dispatcher?.BeginInvoke(DispatcherPriority.Send, new Action(() => dispatcher.InvokeShutdown()));
		}

		#region 暴露给第三者

		public void UnregisterView()
		{
			Shutdown();
		}

		public void HidePage(Seldevel.ExceptionManagement.ExceptionBundle bundle)
		{
			EnqueueBundle(bundle);
		}

		/// <summary>
		/// Only a top-level OperationCanceledException is skipped here; a wrapped one is still
		/// queued.
		/// </summary>
		public void TestDirectory(Exception exception)
		{
			if (exception is OperationCanceledException)
			{
				return;
			}

			var exiceiptionBundle = CreateBundle(exception);
			EnqueueBundle(exiceiptionBundle);
		}

		/// <summary>
		/// Builds a bundle without a screenshot and returns it without logging or queueing it.
		/// </summary>
		public Seldevel.ExceptionManagement.ExceptionBundle LoadBitmap(Exception exception)
		{
			return CreateBundle(exception, false);
		}

		/// <summary>
		/// Writes the report to the exception log only, with no UI and no screenshot.
		/// </summary>
		public void SplitClient(Exception exception)
		{
			if (exception is OperationCanceledException)
			{
				return;
			}

			var exiceiptionBundle = CreateBundle(exception, false);
			ExceptionLogManager.ReduceMethod(exiceiptionBundle);
		}

		public void ReducePlugin(Exception exception)
		{
			if (exception is OperationCanceledException)
			{
				return;
			}

			// Shows the dialog on the calling thread, and the bundle is never queued.
			ShowExceptionDialog(CreateBundle(exception));
		}

		private Seldevel.ExceptionManagement.ExceptionBundle CreateBundle(Exception exception, bool? createScreenshotOverride = null)
		{
			// Replacing a null exception means every bundle has an exception to describe.
			if (exception == null)
			{
				exception = new Exception(ImageStream.ReduceMethod(92859));
			}

			// createScreenshotOverride由“外边要求的意志”和“createScreenshots的意志组成”
			bool createScreenshot = CreateScreenshots;
			if (createScreenshotOverride.HasValue)
			{
				createScreenshot = createScreenshotOverride.Value;
			}

			Seldevel.ExceptionManagement.ExceptionBundle exceiptionBundle;
			// When a boundary is found, its existing bundle is returned. The new exception gets
			// its own bundle, which alone is filled by GenerateFile and is attached as
			// ClientBoundaryExceptionBundle.
			var boundary = ExceptionFactory.get_current_exception_bundle(exception);
			if (boundary != null)
			{
				exceiptionBundle = boundary.Bundle;
				var exceiptionBundle2 = new Seldevel.ExceptionManagement.ExceptionBundle(exception);
				GenerateFile(exceiptionBundle2, createScreenshot);
				exceiptionBundle.ClientBoundaryExceptionBundle = exceiptionBundle2;
			}
			else
			{
				// The message is logged only in this branch.
				MethodQueue.Logger.Error(exception.Message);
				exceiptionBundle = new Seldevel.ExceptionManagement.ExceptionBundle(exception);
				GenerateFile(exceiptionBundle, createScreenshot);
			}

			return exceiptionBundle;
		}

		public void DisconnectLine(Seldevel.ExceptionManagement.ExceptionBundle bundle)
		{
			try
			{
				var screenshotBytes = PartitionInfo.ReduceMethod(TimeSpan.FromMilliseconds(450));
				// If capture throws, Screenshot stays unset and the report still goes ahead.
				bundle.Screenshot = screenshotBytes;
			}
			catch
			{
			}
		}

		public void GenerateFile(Seldevel.ExceptionManagement.ExceptionBundle bundle, bool createScreenshot)
		{
			try
			{
				bundle.LicenseInfo = LicenseDebugInfoGetter != null ? LicenseDebugInfoGetter() : SymbolType.keywordsList;
			}
			catch
			{
			}

			if (createScreenshot)
			{
				DisconnectLine(bundle);
			}

			// System信息
			try
			{
				bundle.SetSystemState(new PcitureTable());
			}
			catch (Exception ex)
			{
				// As a fallback, SystemState becomes a one-entry list with the formatted failure
				// text, so the report shows why the state is missing.
				var systemState = new string[1];
				systemState[0] = PackageConverter.ReduceMethod(ImageStream.ReduceMethod(92940), ex.ToString());
				bundle.SystemState = new List<string>(systemState);
			}

			try
			{
				// Stacks are gathered only for these two types and only if none are set yet. The
				// return value and any failure are both ignored.
				if (bundle.IsExceptionType<UIFrozenException>() ||
					bundle.IsExceptionType<EmptySupportException>())
				{
					if (bundle.ThreadStackTraces == null)
					{
						_ = ProjectAttribute.ReduceMethod(bundle);
					}
				}
			}
			catch
			{
			}
		}

		private bool ShouldIgnore(Exception exception)
		{
			if (exception == null)
			{
				return true;
			}

			var innermost = exception;
			// At each step the loop moves to the InnerException of the object returned by
			// EditorEventArgs.ReduceMethod. It stops at the first exception for which that call
			// returns null.
			while (EditorEventArgs.ReduceMethod(innermost) != null)
			{
				innermost = EditorEventArgs.ReduceMethod(innermost).InnerException;
			}

			// Cancellation, exceptions that DriveCollection.ReduceMethod recognises, and socket
			// Shutdown errors are all ignored.
			if (innermost is OperationCanceledException ||
				DriveCollection.ReduceMethod(innermost) != null ||
				innermost is System.Net.Sockets.SocketException && ((System.Net.Sockets.SocketException)innermost).SocketErrorCode == System.Net.Sockets.SocketError.Shutdown)
			{
				return true;
			}

			if (NodeStack.ReduceMethod(innermost) != null)
			{
				// Kestrel 1.x's libuv UvException, found by its name: later Kestrels have no such type in reach.
				dynamic uvException = innermost.InnerException?.GetType().Name == "UvException" ? innermost.InnerException : null;
				if (uvException != null && uvException.StatusCode == -4077)
				{
					return true;
				}
			}

			return false;
		}
		#endregion

		#region global logger

		/// <summary>
		/// Calling this again adds the handler a second time, so each exception would then be
		/// reported twice. The same holds for the two methods below.
		/// </summary>
		public void AddOptions(NLog.ILogger logger)
		{
			ReduceMethod(logger, ImageStream.ReduceMethod(92999), SubscribeUnobservedTaskException);
		}

		public void SearchSelection(NLog.ILogger logger)
		{
			ReduceMethod(logger, ImageStream.ReduceMethod(93100), SubscribeDispatcherUnhandledException);
		}

		public void OrderIcon(NLog.ILogger logger)
		{
			ReduceMethod(logger, ImageStream.ReduceMethod(93223), SubscribeDomainUnhandledException);
		}

		private void SubscribeUnobservedTaskException()
		{
			TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
		}

		private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs args)
		{
			// The exception is marked observed before filtering, so ignored exceptions are handled
			// as well.
			args.SetObserved();

			if (ShouldIgnore(args.Exception))
			{
				return;
			}

			TestDirectory(args.Exception);
		}

		private void SubscribeDispatcherUnhandledException()
		{
			Application.Current.DispatcherUnhandledException += OnApplicationDispatcherUnhandledException;
		}

		private void OnApplicationDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs args)
		{
			// Handled is set before filtering, so even ignored exceptions do not stop the
			// application.
			args.Handled = true;

			if (ShouldIgnore(args.Exception))
			{
				return;
			}

			TestDirectory(args.Exception);
		}

		private void SubscribeDomainUnhandledException()
		{
			AppDomain.CurrentDomain.UnhandledException += OnDomainUnhandledException;
		}

		private void OnDomainUnhandledException(object sender, UnhandledExceptionEventArgs args)
		{
			// Ignored exceptions return here, before any termination handling.
			if (ShouldIgnore(DeviceResolver.ReduceMethod(args.ExceptionObject)))
			{
				return;
			}

			// The code below may throw another exception
			if (args.IsTerminating)
			{
				// Any failure on the terminating path falls through to the normal queueing below.
				try
				{
					// In WPF 需要Dispatcher，需求在UI线程中调用
					if (!ReferenceEquals(MethodQueue.Current.Dispatcher.Thread, Thread.CurrentThread))
					{
						// When the caller is not the UI thread of MethodQueue.Current, the dialog
						// runs on a new STA thread and the caller blocks until the dialog returns.
						var manualResetEvent = new AutoResetEvent(false);
						var thread = new Thread(() =>
						{
							ReducePlugin(DeviceResolver.ReduceMethod(args.ExceptionObject));
							manualResetEvent.Set();
						});
						thread.SetApartmentState(ApartmentState.STA);
						thread.Start();
						manualResetEvent.WaitOne();
					}
					else
					{
						ReducePlugin(DeviceResolver.ReduceMethod(args.ExceptionObject));
					}
					// The process is ended as soon as the dialog returns.
					System.Diagnostics.Process.GetCurrentProcess().Kill();

					return;
				}
				catch
				{
				}
			}

			// Non-terminating exceptions are queued for the worker loop to report.
			TestDirectory(DeviceResolver.ReduceMethod(args.ExceptionObject));
		}

		#endregion

		#endregion

		#region Private variables

		/// <summary>
		/// Unbounded, and shared between the posting threads and the worker loop.
		/// </summary>
		private readonly BufferBlock<Seldevel.ExceptionManagement.ExceptionBundle> exceptionQueue =
			new BufferBlock<Seldevel.ExceptionManagement.ExceptionBundle>();

		private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
		private readonly Thread workerThread;

		private ContextDesigner externalExceptionBundlerHandler; // Client hook
		/// <summary>
		/// Set on the worker thread and read by Shutdown from the caller's thread.
		/// </summary>
		private Dispatcher dispatcher;
		private Func<string[]> licenseDebugInfoGetter; // Client hook
		private bool createScreenshots = true;
		private FormStack exceptionLogManager;
		public const string bmx = "error_log.json";

		#endregion
	}
}
