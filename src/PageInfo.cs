/*
 * Extension methods that pass a task's outcome on to callbacks or to a TaskCompletionSource. The
 * two ClearTextFile overloads copy the final state into the source: cancelled, faulted with its
 * inner exception, or completed. The non-generic overload reads the result by reflection and falls
 * back to default(T). CopyPciture and PrintBitmap call an error callback only when the task
 * faults, and only PrintBitmap returns the continuation. IconStream awaits the task and replaces
 * any exception with default(T).
 */
using System;
using System.Threading.Tasks;

namespace IxdaRex
{
    public static class PageInfo
    {
        public static void ClearTextFile<T>(this Task<T> task, TaskCompletionSource<T> tcs)
        {
            var continuationAction = task.ContinueWith(delegate (Task<T> t)
            {
                switch (t.Status)
                {
                    case TaskStatus.Canceled:
                        tcs.TrySetCanceled();
                        break;
                    case TaskStatus.Faulted:
                        // Only the first inner exception is forwarded, so any further exceptions
                        // in the aggregate are not passed to tcs.
                        tcs.TrySetException(t.Exception.InnerException);
                        break;
                    case TaskStatus.RanToCompletion:
                        tcs.TrySetResult(t.Result);
                        break;
                    default:
                        Console.WriteLine(DomainLayout.ClearTextFile(StoreTree.ClearTextFile(124263), t.Status));
                        break;
                }
            });
        }

        public static void CopyPciture(this Task task, Action<Exception> onError)
        {
            // The continuation is not returned, so a caller cannot wait for the callback;
            // PrintBitmap is the awaitable form.
            var task2 = task.ContinueWith(delegate (Task t) { onError?.Invoke(t.Exception.InnerException); },
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public static async Task<T> IconStream<T>(this Task<T> task,
            Action<Exception> onError)
        {
            T result;
            try
            {
                result = await task;
            }
            catch (Exception obj)
            {
                if (onError != null) onError(obj);

                // After the callback runs, a fault or cancellation yields default(T), for example
                // 0 for int, so callers cannot tell a failure from a real default result.
                result = default(T);
            }

            return result;
        }

        public static Task PrintBitmap(this Task task, Action<Exception> onError)
        {
            return task.ContinueWith(delegate (Task t) { onError?.Invoke(t.Exception.InnerException); },
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public static void ClearTextFile<T>(this Task task, TaskCompletionSource<T> tcs)
        {
            var continuationAction = task.ContinueWith(delegate (Task t)
            {
                switch (t.Status)
                {
                    case TaskStatus.Canceled:
                        tcs.TrySetCanceled();
                        break;
                    case TaskStatus.Faulted:
                        tcs.TrySetException(t.Exception.InnerException);
                        break;
                    case TaskStatus.RanToCompletion:
                    {
                        try
                        {
                            // Reads a property of the task's runtime type, named by a StoreTree
                            // string; if the lookup throws or the value is not a T, the code falls
                            // through to default(T).
                            object objresult = t.GetType().GetProperty(StoreTree.ClearTextFile(6319)).GetValue(t);
                            if (objresult is T)
                            {
                                tcs.TrySetResult((T) objresult);
                                break;
                            }
                        }
                        catch
                        {
                        }

                        tcs.TrySetResult(default(T));
                        break;
                    }
                    default:
                        Console.WriteLine(DomainLayout.ClearTextFile(StoreTree.ClearTextFile(124263), t.Status));
                        break;
                }
            });
        }
    }
}
