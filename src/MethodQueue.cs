using System;
using System.Threading;
using System.Windows.Threading;

using NLog;
using NLog.Targets;

using IxdaRex.WPF;

namespace IxdaRex
{
    /// <summary>
    /// The application object: one a process, reachable as Current. It owns the dispatcher loop of
    /// the thread that created it, the program-wide statics (arguments, log, exception handler,
    /// options) and builds and takes down the engine (MethodQueue.Solution.cs). It derives from no
    /// WPF type, so the service path loads it without PresentationFramework.
    /// </summary>
    public partial class MethodQueue
    {
        public const string AppName = "IxdaRex";

        private static readonly Lazy<FileTarget> nLogFileTarget = new Lazy<FileTarget>(() => new FileTarget("file")
        {
            FileName = OptionsInfo.ClearTemplate(OptionsInfo.DiskEditor.userData),
            Layout = "${longdate} ${level:uppercase=true} ${logger} ${message}${onexception:${newline}${exception:format=tostring}}",
        });

        private static readonly Lazy<Logger> logger = new Lazy<Logger>(() =>
        {
            var config = new NLog.Config.LoggingConfiguration();
            config.AddTarget(NLogFileTarget);
            config.LoggingRules.Add(new NLog.Config.LoggingRule("*", LogLevel.Info, NLogFileTarget));
            return new LogFactory(config).GetLogger(AppName);
        });

        private readonly DispatcherFrame frame = new DispatcherFrame();
        private int activity;

        /// <summary>How to take down what BuildSolution built, in the order it was built.</summary>
        private readonly System.Collections.Generic.List<Action> solutionTeardown = new System.Collections.Generic.List<Action>();

        public MethodQueue()
        {
            Current = this;
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        public static MethodQueue Current { get; private set; }

        public static AppArguments AppArguments { get; set; }

        /// <summary>The named file target that writes the log into the user-data folder.</summary>
        public static FileTarget NLogFileTarget => nLogFileTarget.Value;

        public static Logger Logger => logger.Value;

        public static BitmapQueue ExceptionHandler { get; set; }

        private static readonly Lazy<DriveEditor> ephemeralSettings = new Lazy<DriveEditor>(() =>
        {
            var options = new DriveEditor();
            options.ReduceMethod();
            return options;
        });

        /// <summary>The user's options (IxdaRexOptions.xml in the program's folder), loaded on first use.</summary>
        public static DriveEditor EphemeralSettings => ephemeralSettings.Value;

        /// <summary>The machine's hash the licence service reports.</summary>
        public static string MachineMD5 => Program.ProductInfo.MachineId;

        /// <summary>Whether one of the program's windows is the active one; the UI keeps it.</summary>
        public static bool ApplicationIsActivated { get; set; }

        public Dispatcher Dispatcher { get; }

        /// <summary>
        /// Runs the dispatcher loop of this object's thread until Shutdown. It uses its own frame
        /// (not Dispatcher.Run), so another thread's dispatcher may run its loop at the same time.
        /// </summary>
        public void Run()
        {
            Dispatcher.PushFrame(frame);
        }

        /// <summary>Ends the loop that Run started; from any thread.</summary>
        public void Shutdown()
        {
            if (Dispatcher.CheckAccess())
            {
                frame.Continue = false;
            }
            else
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(Shutdown));
            }
        }

        /// <summary>
        /// Takes the cleanup service as the program's exception handler and takes down an engine
        /// built before, so BuildSolution can build it anew.
        /// </summary>
        public void UncheckGroup(BitmapQueue cleanupService)
        {
            ExceptionHandler = cleanupService;
            ClearTemplate();
        }

        /// <summary>
        /// Takes down what BuildSolution built, last built first. A step that fails is logged and
        /// the others still run.
        /// </summary>
        public void ClearTemplate()
        {
            Action[] steps;
            lock (solutionTeardown)
            {
                steps = solutionTeardown.ToArray();
                solutionTeardown.Clear();
            }
            for (int i = steps.Length - 1; i >= 0; i--)
            {
                try
                {
                    steps[i]();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Could not take down a part of the engine");
                }
            }
        }

        private void AddToSolution(Action teardown)
        {
            lock (solutionTeardown)
                solutionTeardown.Add(teardown);
        }

        /// <summary>An activity (such as a settings migration) begins; UnregisterView ends it.</summary>
        public void IncreaseActivity()
        {
            Interlocked.Increment(ref activity);
        }

        public void UnregisterView()
        {
            Interlocked.Decrement(ref activity);
        }
    }
}
