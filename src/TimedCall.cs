using System;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// Runs a call that takes a lock on a pool thread and gives up waiting after a timeout
    /// (TimeoutException), as the time graph's snapshot of its loaded range does.
    /// </summary>
    public static class TimedCall
    {
        public static T BuildSolution<T>(this object owner, Func<T> call, TimeSpan timeout)
        {
            var task = Task.Run(call);
            if (!task.Wait(timeout))
                throw new TimeoutException();
            return task.GetAwaiter().GetResult();
        }
    }
}
