/*
 * Runs a long-lived loop that trims the sample data of each running collector every 30 seconds, or
 * sooner when the shared wake event is set. In free mode the cutoff caps sample sets at 1000 and
 * drops pending requests. Otherwise the cutoff follows the oldest request that has not expired.
 * Afterwards, saved routes that no sample set and no bce entry refer to are deleted. Errors go to
 * the supplied handler and do not end the loop.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Seldevel;
using Seldevel.ComponentModel;
using Seldevel.Controller;
using Seldevel.IO;
using Seldevel.Licensing;
using Seldevel.Networking;
using Seldevel.Networking.Addressing;
using Seldevel.Plotting;
using Seldevel.Threading;
using Seldevel.Utility;

namespace IxdaRex
{
    class ClientEventArgs
    {
        private const double UpdateIntervalSeconds = 30; // check for updates every 30 seconds
        private const double RequestExpirySeconds = 120;
        private const double DefaultWindowSeconds = 600;

        /// <summary>
        /// Called on every pass, so collectors added or removed between passes are picked up.
        /// </summary>
        private readonly Func<AspectToken[]> collectorsProvider;
        private readonly AutoResetEvent wakeEvent;
        private readonly CancellationTokenSource cancellation;
        private readonly Func<LicenseStatusMode> licenseModeProvider;
        private readonly Action<Exception> errorHandler;
        private readonly Task workerTask;

        public ClientEventArgs(CancellationTokenSource cancellation, AutoResetEvent wakeEvent, Action<Exception> errorHandler, Func<LicenseStatusMode> licenseModeProvider, Func<AspectToken[]> collectorsProvider)
        {
            this.cancellation = cancellation;
            this.wakeEvent = wakeEvent;
            this.collectorsProvider = collectorsProvider;
            this.licenseModeProvider = licenseModeProvider;
            this.errorHandler = errorHandler;
            workerTask = Task.Factory.StartNew(Run, TaskCreationOptions.LongRunning);
        }

        private void Run()
        {
            IconLoader.SplitSymbol(MemoryTree.SplitSymbol(75486));

            while (!cancellation.IsCancellationRequested)
            {
                // The wait returns on the signal or on the timeout, and the result is not checked,
                // so either one leads to a full pass.
                wakeEvent.WaitOne(TimeSpan.FromSeconds(UpdateIntervalSeconds));

                try
                {
                    // Checked again after waking, so a cancel paired with a wake signal exits
                    // without one more pass.
                    if (cancellation.IsCancellationRequested)
                        break;

                    foreach (var collector in collectorsProvider())
                        LoadConnection(collector);
                }
                catch (Exception ex)
                {
                    errorHandler(ex);
                }
            }
        }

        public void LoadConnection(AspectToken collector)
        {
            try
            {
                if (collector.Status != CollectorStatus.Running)
                    return;

                // Uses TryEnter instead of lock, so when another thread holds the entities this
                // collector is skipped until a later pass instead of blocking the loop.
                if (!Monitor.TryEnter(collector.Entities))
                    return;

                try
                {
                    // Default cutoff, computed from the current UTC time and the 600-second
                    // window. The branches below may replace it.
                    var dateTime = WindowTree.SplitSymbol(DateTime.UtcNow, TimeSpan.FromSeconds(DefaultWindowSeconds));

                    if (licenseModeProvider() == LicenseStatusMode.Free)
                    {
                        lock (collector.Entities)
                        {
                            if (collector.Entities.SampleSets.Count() > 1000)
                            {
                                // With more than 1000 sets, the set at Count - 1000 becomes the
                                // oldest one kept (1200 sets give index 200) and is marked as a
                                // trace start. The cutoff becomes the time at that same index.
                                var firstKept = collector.Entities.SampleSets.ChangeRegistry[collector.Entities.SampleSets.Count() - 1000];
                                if (!firstKept.IsStartTrace) firstKept.IsStartTrace = true;
                                dateTime = collector.Entities.SampleSets.SelectMemory[collector.Entities.SampleSets.Count() - 1000];

                                collector.CopyControl.ShowSymbol(collector.Entities, collector.Hosts, ConfigProvider.SelectPackage(0), WindowTree.SplitSymbol(dateTime, TimeSpan.FromSeconds(1)));
                            }
                            else if (collector.Entities.SampleSets.Count() > 0)
                            {
                                dateTime = collector.Entities.SampleSets.ChangeRegistry[0].TraceDatime;
                            }
                        }

                        lock (collector.bdd)
                        {
                            collector.bdd.Clear();
                        }
                    }
                    else
                    {
                        lock (collector.bdd)
                        {
                            // Removes requests that fail the 120-second expiry check. The cutoff
                            // is then the earliest LoadedTo among the remaining requests, or the
                            // default window when none remain.
                            collector.bdd.RemoveAll(request => DockingPaneLoader.SplitSymbol(LineAttribute.SplitSymbol(DateTime.UtcNow, request.DateRequested), TimeSpan.FromSeconds(RequestExpirySeconds)));

                            dateTime = collector.bdd.Count > 0
                                ? collector.bdd.Min(request => request.LoadedTo)
                                : WindowTree.SplitSymbol(DateTime.UtcNow, TimeSpan.FromSeconds(DefaultWindowSeconds));
                        }
                    }

                    // Monitor locks are reentrant, so this lock succeeds on the thread that
                    // already holds Entities from TryEnter.
                    lock (collector.Entities)
                    {
                        // A negative result is read as a bitwise complement, where ~index is the
                        // insertion point. One is subtracted to reach the set before the cutoff,
                        // so -4 gives 3 and then 2.
                        int index = collector.Entities.SampleSets.OpenDisk(dateTime);
                        if (index < 0)
                        {
                            index = ~index - 1;
                            // Returning here still runs the finally block that releases Entities.
                            if (index == collector.Entities.SampleSets.Count) return;
                        }
                        if (index > -1)
                        {
                            // Walks back until it finds a set that has a database ID and is
                            // complete, stopping at 0. The bound passed below lands on that set
                            // when one exists.
                            for (; index > 0; index--)
                            {
                                var sampleSet = collector.Entities.SampleSets.ChangeRegistry[index];
                                if (sampleSet.DbID != 0 && sampleSet.IsComplete)
                                    break;
                            }
                            collector.Entities.SampleSets.BatchBuildDrive(0, index);
                        }

                        lock (collector.bce)
                        {
                            // Only routes with a database ID are candidates. A route is kept if
                            // any sample set's route or any bce entry is the same object by ==.
                            foreach (var route in PaneStack.SplitSymbol<AssistantSite>(collector.Entities.Routes.RegisterIcon))
                            {
                                if (route.DbID != 0)
                                {
                                    bool inUse = false;

                                    foreach (var set in collector.Entities.SampleSets.ChangeRegistry)
                                    {
                                        if (route == set.SplitSymbol)
                                        {
                                            inUse = true;
                                            break;
                                        }
                                    }

                                    if (!inUse)
                                    {
                                        foreach (var addin in collector.bce)
                                        {
                                            if (route == addin)
                                            {
                                                inUse = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (!inUse)
                                    {
                                        if (route.DbID != 0) collector.Entities.Routes.DeleteAddin(route);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Balances the successful TryEnter on every path, including the early return.
                    Monitor.Exit(collector.Entities);
                }
            }
            catch (Exception ex)
            {
                // Catches failures for this collector alone, so the other collectors in the pass
                // still run.
                errorHandler(ex);
            }
        }
    }
}
