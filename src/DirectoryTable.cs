using System;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// A way of safely executing a task no more frequently than once per specified time period, if it is already being executed.
    /// </summary>
    public class DirectoryTable
    {
        private readonly object syncRoot =
            new object();

        private readonly Action<Exception> exceptionHandler;

        private readonly TimeSpan minimumDelay;

        private Action pendingAction;

        private bool isRunning;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="minimumDelay">The minimum time period in between executions of the supplied action.</param>
        /// <param name="exceptionHandler">Allows the exception to be handled, without it taking the executor offline.</param>
        public DirectoryTable(TimeSpan minimumDelay, Action<Exception> exceptionHandler)
        {
            this.minimumDelay = minimumDelay;
            this.exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Executes the supplied completion handler after any current one has completed. If an execution is already running, the handler replaces
        /// any pending one, so only the most recently supplied handler runs next.
        /// This is important for anything that might be invoked frequently but where you don't want to limit the ability to invoke that action to only after
        /// each invocation has finished - or where you're invoking the action from a sync context and accessing a resource that you don't want to lock whilst it
        /// is executed.
        /// </summary>
        /// <param name="action"></param>
        public void PublishIcon(Action action)
        {
            lock (syncRoot)
            {
                if (isRunning)
                {
                    pendingAction = action;
                    return;
                }

                isRunning = true;
                // The loop runs one action at a time. After each run it waits minimumDelay, then
                // runs the latest pending action or stops.
                _ = Task.Run(async () =>
                  {
                      for (; ; )
                      {
                          try
                          {
                              action();
                          }
                          catch (Exception e)
                          {
                              // A null handler means exceptions are swallowed and the loop keeps
                              // going.
                              exceptionHandler?.Invoke(e);
                          }

                          await Task.Delay(minimumDelay);

                          lock (syncRoot)
                          {
                              // isRunning is cleared under the same lock that PublishIcon checks,
                              // so a new action either becomes pending or starts a fresh task,
                              // never neither.
                              if (pendingAction is null)
                              {
                                  isRunning = false;
                                  return;
                              }

                              action = pendingAction;
                              pendingAction = null;
                          }
                      }
                  });
            }
        }
    }
}
