/*
 * Runs a background loop that, about every 30 seconds, trims the in-memory history of each running
 * project so it does not grow without bound. The constructor starts the loop at once, and each
 * pass asks the project-state provider for the current projects and hands each one to
 * CleanupProject. That method works out a cutoff time, which depends on the license mode, then
 * drops older sample sets and any saved connections no remaining sample or pending delete refers
 * to. Locking is on the project's Entities, ReadyForLoadTraces and ReadyForDeleteContacts objects,
 * and exceptions from a pass go to the supplied handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ProjectState = IxdaRex.ConditionAttribute;
using HostStream = IxdaRex.PartitionEventArgs;
using SampleSet = IxdaRex.MenuList;
using Seldevel.Controller;
using Seldevel.Licensing;

namespace IxdaRex.Core.Infrastructure
{
    #region History cleaner

    internal class HistoryCleaner
    {
        private readonly Func<ProjectState[]> _projectStateProvider;
        private readonly AutoResetEvent _stopEvent;
        private readonly CancellationTokenSource _stopTokenSource;
        private readonly Action<Exception> _exceptionHandler;
        private readonly Func<LicenseStatusMode> _licenseStatusProvider;
        private readonly Task _cleaningTask;

        /// <summary>
        /// Seconds the loop waits between passes unless the stop event is signaled sooner.
        /// </summary>
        private const double _cleaningPeriodSec = 30.0;
        /// <summary>
        /// Non-free mode only: load requests older than this many seconds are dropped from
        /// ReadyForLoadTraces.
        /// </summary>
        private const double _historyTimeSec = 120.0;        
        /// <summary>
        /// Default look-back in seconds for the cutoff when nothing else sets it.
        /// </summary>
        private const double _pendingActivationTimeSec = 600.0;

        public HistoryCleaner(CancellationTokenSource stopTokenSource, AutoResetEvent stopEvent, Action<Exception> exceptionHandler, Func<LicenseStatusMode> licenseStatusProvider, Func<ProjectState[]> projectStateProvider)
        {
            _stopTokenSource = stopTokenSource;
            _stopEvent = stopEvent;
            _projectStateProvider = projectStateProvider;
            _licenseStatusProvider = licenseStatusProvider;
            _exceptionHandler = exceptionHandler;
            // LongRunning puts the loop on its own long-lived worker, since it spends most of its
            // time blocked in WaitOne.
            _cleaningTask = Task.Factory.StartNew(Clean, TaskCreationOptions.LongRunning);
        }

        private void Clean()
        {
            Loc.WaitFor(ImageStream.ReduceMethod(75486));

            while (!_stopTokenSource.IsCancellationRequested)
            {
                // Returns early when the stop event is set, so a stop does not have to wait out
                // the full 30 seconds.
                var signaled = _stopEvent.WaitOne(TimeSpan.FromSeconds(_cleaningPeriodSec));
                try
                {
                    // Checked after the wait because cancellation is usually requested while the
                    // loop is blocked.
                    if (_stopTokenSource.IsCancellationRequested)
                    {
                        return;
                    }

                    var projects = _projectStateProvider();
                    for (int i = 0; i < projects.Length; i++)
                    {
                        var project = projects[i];
                        CleanupProject(project);
                    }

                }
                catch (Exception ex)
                {
                    // The handler receives the exception and the while loop goes on to the next
                    // pass.
                    _exceptionHandler(ex);
                }
            }
        }

        public void CleanupProject(ProjectState project)
        {
            try
            {
                // If the project isn't running, don't bother to do the cleanup
                if (project.Status != CollectorStatus.Running)
                    return;

                // TryEnter keeps a busy project from stalling the loop; the nested lock statements
                // below re-enter this same monitor, and the finally releases it, including on the
                // early return inside.
                if (!Monitor.TryEnter(project.Entities))
                {
                    // If we cannot get the lock, don't bother trying to do this cleanup now
                    return;
                }

                try
                {
                    var fromTime = DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(_pendingActivationTimeSec));

                    if (_licenseStatusProvider() == LicenseStatusMode.Free)
                    {
                        lock (project.Entities)
                        {
                            // Free mode keeps only the newest 1000 sample sets: with 1500 sets,
                            // index 500 becomes the first one kept, is marked as a trace start,
                            // and its SaveStore time becomes the cutoff.
                            if (project.Entities.SampleSets.Count() > 1000)
                            {
                                var sample = project.Entities.SampleSets.QuoteLine[project.Entities.SampleSets.Count() - 1000];
                                if (!sample.IsStartTrace)
                                {
                                    sample.IsStartTrace = true;
                                }
                                fromTime = project.Entities.SampleSets.SaveStore.ElementAt(project.Entities.SampleSets.Count() - 1000);
                                // The time passed is one second before the cutoff.
                                project.SortActivity.SearchSelection(project.Entities, project.Hosts, PluginLoader.ClearTemplate(0), fromTime.Subtract(TimeSpan.FromSeconds(1)));
                            }
                            else if (project.Entities.SampleSets.Count() > 0)
                            {
                                // load all from db
                                fromTime = project.Entities.SampleSets.QuoteLine[0].TraceDatime;
                            }
                        }

                        lock (project.ReadyForLoadTraces)
                            project.ReadyForLoadTraces.Clear(); // avoid memory leaks
                    }
                    else
                    {
                        lock (project.ReadyForLoadTraces)
                        {
                            // Requests older than 120 seconds are dropped; the earliest LoadedTo
                            // among the rest becomes the cutoff, so data still being loaded is
                            // kept.
                            int removedItemCount = project.ReadyForLoadTraces.RemoveAll(activetor => (DateTime.UtcNow - activetor.DateRequested) > TimeSpan.FromSeconds(_historyTimeSec));
                            if (project.ReadyForLoadTraces.Count > 0)
                            {
                                fromTime = project.ReadyForLoadTraces.Min(f => f.LoadedTo);
                            }
                            else
                            {
                                fromTime = DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(_pendingActivationTimeSec));
                            }
                        }
                    }                    
                    
                    lock (project.Entities)
                    {                        
                        // A negative result is read as the bitwise complement of an insertion
                        // position: a complement of 3 gives idx 2, the last set before the cutoff
                        // time.
                        var idx = project.Entities.SampleSets.TestActivity(fromTime);
                        if (idx < 0)
                        {
                            idx = ~idx - 1; // 0 1 2 [3] 4 5, where [3] is lower index value   
                            if (idx == project.Entities.SampleSets.Count)
                                return;  // no data to delete 
                        }

                        if (idx > -1)
                        {
                            // Walks back from idx to the nearest set that has a database id and is
                            // complete, so sets not yet saved are not removed; idx 0 stops the
                            // walk.
                            while (idx > 0) // skip unsaved session sets just in case
                            {
                                var item = project.Entities.SampleSets.QuoteLine[idx];
                                if (item.DbID != 0 && item.IsComplete)
                                    break;
                                idx--;
                            }
                            // Sets ahead of the chosen boundary are handed to Remove; when idx is
                            // -1 nothing is removed.
                            project.Entities.SampleSets.Remove(0, idx);
                        }

                        lock (project.ReadyForDeleteContacts)
                        {                            
                            // Iterates over a ToArray copy because connections are removed from
                            // UpdateMemory inside the loop.
                            foreach (HostStream connection in project.Entities.Routes.UpdateMemory.ToArray())
                            {                                
                                if (connection.DbID != 0) // dont delete not yet saved liveHost
                                {
                                    var isContained = false;

                                    // A connection stays if any remaining sample set still refers
                                    // to it through ReduceMethod.
                                    foreach (SampleSet sample in project.Entities.SampleSets.QuoteLine)
                                    {
                                        if (connection == sample.ReduceMethod)
                                        {
                                            isContained = true;
                                            break;
                                        }
                                    }

                                    if (!isContained)
                                    {
                                        // It also stays if it is queued in ReadyForDeleteContacts.
                                        foreach (var item in project.ReadyForDeleteContacts)
                                        {
                                            if (connection == item)
                                            {
                                                isContained = true;
                                                break;
                                            }
                                        }                                        
                                    }

                                    if (!isContained && connection.DbID != 0)
                                    {
                                        project.Entities.Routes.UpdateMemory.Remove(connection);
                                    }
                                }                               
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(project.Entities);
                }

            }
            catch (Exception ex)
            {
                // Any failure here goes to the handler, so one project's error does not stop the
                // other projects in the same pass.
                _exceptionHandler(ex);
            }
        }
    }

    #endregion
}
