/*
 * Keeps a process-wide list of pending SendEmail actions with no duplicates, and every add or
 * remove sets a shared signal that a background task, started by each instance, waits on in a
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Alerts.Actions;

namespace IxdaRex
{
    class ActivityContext
    {
        /// <summary>
        /// Static, so all instances share one list, and it is also the lock object for both
        /// methods.
        /// </summary>
        private static List<SendEmail> pendingActions = new List<SendEmail>();
        private static AutoResetEvent signal = new AutoResetEvent(true);

        public ActivityContext()
        {
            Start();
        }

        private void Start()
        {
            var task = Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    signal.WaitOne();
                }
            }, TaskCreationOptions.LongRunning);
        }

        internal void LoadConnection(SendEmail action)
        {
            lock (pendingActions)
            {
                // An action already in the list is ignored and does not set the signal.
                if (pendingActions.IndexOf(action) >= 0)
                    return;

                pendingActions.Add(action);
                signal.Set();
            }
        }
        internal void RegisterIcon(SendEmail action)
        {
            lock (pendingActions)
            {
                pendingActions.Remove(action);
                signal.Set();
            }
        }
    }
}
