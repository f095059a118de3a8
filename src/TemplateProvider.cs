using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// A queue of work run by a fixed number of worker threads; a piece of work still unfinished
    /// after the timeout gives a cancelled task.
    /// </summary>
    public class TemplateProvider
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly TimeSpan timeout;

        public TemplateProvider(string name, int workers, TimeSpan timeout)
        {
            this.timeout = timeout;
            for (int i = 0; i < workers; i++)
                new Thread(Work) { IsBackground = true, Name = name }.Start();
        }

        public Task<T> LoadPackage<T>(Func<T> work)
        {
            var completion = new TaskCompletionSource<T>();
            var timer = new Timer(_ => completion.TrySetCanceled(), null, timeout, System.Threading.Timeout.InfiniteTimeSpan);
            queue.Add(() =>
            {
                try
                {
                    completion.TrySetResult(work());
                }
                catch (Exception ex)
                {
                    completion.TrySetException(ex);
                }
                finally
                {
                    timer.Dispose();
                }
            });
            return completion.Task;
        }

        private void Work()
        {
            foreach (var work in queue.GetConsumingEnumerable())
                work();
        }
    }
}
