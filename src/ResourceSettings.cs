using System.Threading;
using System.Threading.Tasks;
using System;

using LocalizationResources;
using IxdaRex;

namespace IxdaRex
{
    public static class ResourceSettings
    {
        /// <summary>
        /// Runs the function on a thread of its own (RunSTATask) and gives its result, or ends as
        /// cancelled once the timeout elapses. A request cancelled before the start runs nothing.
        /// </summary>
        public static Task<T> ReduceMethod<T>(Func<T> function, TimeSpan timeout, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return RunSTATask(function, (int)timeout.TotalMilliseconds);
        }

        /// <summary>
        /// Runs the function on a new single-threaded apartment thread. The task ends with the
        /// result, with the function's exception, or as cancelled once the timeout in milliseconds
        /// elapses, whichever comes first.
        /// </summary>
        private static Task<T> RunSTATask<T>(Func<T> function, int timeout)
        {
            var tcs = new TaskCompletionSource<T>();
            Thread thread = new Thread(() =>
            {
                try
                {
                    var result = function();
                    tcs.TrySetResult(result);
                }
                catch (Exception e)
                {
                    tcs.TrySetException(e);
                }
            });
            // The apartment state must be set before Start; after the thread has started it can no
            // longer be changed.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // This continuation runs even when the function finished earlier; TrySetCanceled then
            // has no effect because the task has already completed.
            Task.Delay(timeout).ContinueWith(task =>
            {
                try { thread.Abort(); } catch { } //ignore entire spectrum of thread abort exceptions
                tcs.TrySetCanceled();
            });
            return tcs.Task;
        }
    }
}
