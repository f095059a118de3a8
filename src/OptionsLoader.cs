/*
 * Watches for a frozen UI from a long-running task. Each round it passes Respond to the invoker
 * and waits up to lockDisposed seconds for it to run. If Respond never runs, onFrozen gets a
 * UIFrozenException, unless the round was cancelled, skipped or disabled through aui.
 * LoadConnection creates the single instance, and RegisterIcon stops it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    /// <summary>
    /// Provides a monitor thread which throws an event after specified timeout.
    /// </summary>
    public class OptionsLoader
    {
        public static bool aui = true;
        const double IntervalSeconds = 5.0;
        const double TimeoutSeconds = 60.0;
        /// <summary>
        /// The timeout in seconds is split into a wait of this value minus one, then one more
        /// second; a value below one makes the first wait negative.
        /// </summary>
        public static double lockDisposed = TimeoutSeconds;
        private static OptionsLoader instance = null;
        private static bool skipOnce = false;
        private static bool stopped = false;
        private Action<UIFrozenException> onFrozen;
        private Action<Action> invoker;

        private CancellationTokenSource cancellation = new CancellationTokenSource();
        private ManualResetEvent responded = new ManualResetEvent(false);
        private AutoResetEvent wake = new AutoResetEvent(false);

        public static void SplitSymbol() // Call it if you would want to pause "Monitor Thread" temporarily.
        {
            skipOnce = true;
        }

        public static void LoadConnection(Action<Action> invoker, Action<UIFrozenException> onFrozen)
        {
            // Later calls are ignored, so the first invoker and callback stay in use.
            if (instance == null) instance = new OptionsLoader(invoker, onFrozen);
        }
        public static void RegisterIcon()
            => instance?.Stop(true);
        private OptionsLoader(Action<Action> invoker, Action<UIFrozenException> onFrozen)
        {
            this.onFrozen = onFrozen;
            this.invoker = invoker;
            var task = Task.Factory.StartNew(Run, TaskCreationOptions.LongRunning);
        }
        ~OptionsLoader()
        {
            Stop(true);
        }
        private void Run()
        {
            IconLoader.SplitSymbol("Monitor thread of UI freeze started.");

            while (!cancellation.IsCancellationRequested)
            {
                if (aui)
                {
                    invoker(Respond);
                    var wasFrozen = responded.WaitOne(TimeSpan.FromSeconds(lockDisposed - 1));
                    if (!wasFrozen) wasFrozen = responded.WaitOne(TimeSpan.FromSeconds(1));
                    if (!wasFrozen)
                    {
                        if (!cancellation.IsCancellationRequested && !skipOnce && aui)
                            onFrozen(new UIFrozenException());
                    }
                }
                // Cleared every round, so SplitSymbol suppresses at most one check.
                skipOnce = false;
                wake.WaitOne(TimeSpan.FromSeconds(IntervalSeconds));
                // Reset after the pause, so a late Respond from this round cannot count as an
                // answer in the next one.
                responded.Reset();

            }
        }
        private void Stop(bool disposing)
        {
            if (!stopped)
            {
                stopped = true;
                cancellation.Cancel();
                // Setting both events releases whichever wait Run is blocked in, so the loop sees
                // the cancellation at once instead of after a full timeout.
                wake.Set();
                responded.Set();
            }
        }
        private void Respond()
        {
            responded.Set();
        }

    }
}
