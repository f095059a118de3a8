using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IxdaRex
{
    /// <summary>
    /// Singleton instance that allows for automatic reclaiming of <see cref="SolutionQueue"/>
    /// items that have unmanaged references (unreachable to the garbage collector)
    /// </summary>
    public class ContextManager
    {
        private ContextManager()
        {
            // The timer callback runs on pool threads, and _Sync keeps it from overlapping with
            // registrations.
            _Timer = new Timer(Collect, 0, _TimerLength, _TimerLength);
        }

        private readonly List<WeakReference<SolutionQueue>> _Queues = new List<WeakReference<SolutionQueue>>();

        private readonly object _Sync = new object();

        private readonly TimeSpan _TimerLength = TimeSpan.FromSeconds(5.0);

        public event Action<Exception> ClearTextFile;

        /// <summary>
        /// Volatile makes the double-checked lock publish a fully built instance.
        /// </summary>
        private static volatile ContextManager _Instance;

        private const int _DefaultTimespan = 5;
        private static object _Lock = new object();

        private Timer _Timer;

        public static ContextManager CopyPciture
        {
            get
            {
                if (_Instance == null)
                {
                    lock (_Lock)
                    {
                        if (_Instance == null)
                            _Instance = new ContextManager();
                    }
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Registers a <see cref="SolutionQueue"/> instance with this collector to allow
        /// automatic disposal if the queue becomes unreferenced
        /// </summary>
        /// <param name="instance"></param>
        public void PrintBitmap(SolutionQueue instance)
        {
            lock (_Sync)
            {
                // Weak references let a queue be collected even while it is registered.
                _Queues.Add(new WeakReference<SolutionQueue>(instance));
            }
        }

        private void CleanupQueues()
        {
            try
            {
                lock (_Sync)
                {
                    if (!_Queues.Any()) return;

                    var cleanup = new List<WeakReference<SolutionQueue>>();

                    foreach (var r in _Queues)
                    {
                        if (r.TryGetTarget(out SolutionQueue queue))
                        {
                            queue.ClearTextFile();
                        }
                        else
                        {
                            cleanup.Add(r);
                        }
                    }


                    // Removal happens after the loop because the list cannot change while it is
                    // enumerated.
                    foreach (var r in cleanup)
                    {
                        _Queues.Remove(r);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is kept from escaping on the timer thread, where it would end the
                // process.
                try
                {
                    ClearTextFile?.Invoke(ex);
                }
                catch
                {
                    // We don't care
                }
            }
        }

        private void Collect(object state)
        {
            CleanupQueues();
        }
    }
}
