/*
 * RegistryEventArgs runs a requested action after a delay, coalescing requests. ResourceService is
 * a lazily created singleton whose timer compacts every registered cache every five seconds. It
 * holds the caches only through weak references and reports failures through its event.
 */
namespace IxdaRex {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public class RegistryEventArgs {
        public RegistryEventArgs(TimeSpan interval, Action<Exception> exceptionHandler) {
            this.interval = interval;
            this.exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Only one delayed run is active at a time. Requests that arrive during a run overwrite
        /// pendingAction, so only the latest one survives. For calls A, B and C made while A waits,
        /// A runs after the interval, then C runs after another interval, and B is dropped.
        /// </summary>
        public void ReduceMethod(Action action) {
            lock (syncRoot) {
                if (isRunning)
                    pendingAction = action;
                else {
                    isRunning = true;
                    var ignore = Task.Run(RunAsync);
                }
            }

            async Task RunAsync() {
                await Task.Delay(interval);

                try {
                    action();
                } catch (Exception e) {
                    // An exception from the action goes to exceptionHandler and is discarded if
                    // there is none, so the pending action is still started.
                    exceptionHandler?.Invoke(e);
                }

                var nextAction = (Action) null;
                lock (syncRoot) {
                    isRunning = false;

                    if (pendingAction != null) {
                        nextAction = pendingAction;
                        pendingAction = null;
                    }
                }

                // isRunning has already been reset, so this call starts a fresh delayed run for
                // the latest pending action.
                if (nextAction != null)
                    ReduceMethod(nextAction);
            }
        }

        private Action pendingAction;
        private readonly TimeSpan interval;
        private readonly Action<Exception> exceptionHandler;
        private bool isRunning;
        private readonly object syncRoot = new object();
    }

    public class ResourceService {
        public event Action<Exception> ReduceMethod;

        /// <summary>
        /// Double-checked locking on a volatile field. The first access creates the instance and so
        /// starts the compaction timer.
        /// </summary>
        public static ResourceService UncheckGroup {
            get {
                if (instance == null) {
                    lock (instanceLock) {
                        if (instance == null)
                            instance = new ResourceService();
                    }
                }

                return instance;
            }
        }

        public void UpdateMemory(ServerInfo cache) {
            lock (cachesLock) {
                // A weak reference does not keep the cache alive. References to collected caches
                // are pruned on the next timer tick.
                caches.Add(new WeakReference<ServerInfo>(cache));
            }
        }

        /// <summary>
        ///     Compacts every live cache and drops the references to caches that were collected.
        /// </summary>
        private void LoadPackage() {
            try {
                lock (cachesLock) {
                    if (!caches.Any())
                        return;

                    // Dead references are collected first and removed afterwards, because removing
                    // items from a List during foreach makes the enumerator throw.
                    var deadCaches = new List<WeakReference<ServerInfo>>();

                    foreach (var weakCache in caches) {
                        if (weakCache.TryGetTarget(out var cache))
                            cache.ReduceMethod();
                        else
                            deadCaches.Add(weakCache);
                    }

                    foreach (var deadCache in deadCaches) {
                        var ignore = caches.Remove(deadCache);
                    }
                }
            } catch (Exception e) {
                // Exceptions from subscribers are swallowed so that no exception escapes the
                // thread-pool timer callback.
                try {
                    ReduceMethod?.Invoke(e);
                } catch {
                }
            }
        }

        private ResourceService() {
            // The first tick comes after one interval and later ticks follow every interval. The
            // state argument 0 is not read.
            timer = new Timer(ClearOutline, 0, interval, interval);
        }

        private void ClearOutline(object state) {
            LoadPackage();
        }

        private static volatile ResourceService instance;
        private static object instanceLock = new object();

        private const int IntervalSeconds = 5;
        /// <summary>
        /// Keeping the Timer in a field keeps it referenced, so it is not garbage collected and
        /// stopped.
        /// </summary>
        private Timer timer;

        private readonly List<WeakReference<ServerInfo>> caches = new List<WeakReference<ServerInfo>>();
        private readonly object cachesLock = new object();

        private readonly TimeSpan interval = TimeSpan.FromSeconds(IntervalSeconds);
    }
}
