/*
 * Extension methods that forward a task's outcome into a TaskCompletionSource or hand its fault to
 * a callback. Each attaches a ContinueWith continuation, and only UpdateMemory returns it. The
 * TrySet calls leave an already completed source as it is without throwing. The overload taking a
 * plain Task recovers a typed result at run time through a dynamic member binding cached per T.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;

namespace IxdaRex
{
    public static class PluginQueue
    {
        /// <summary>
        /// Only the first inner exception of a fault is passed on, so any others in the
        /// AggregateException are dropped.
        /// </summary>
        public static void ReduceMethod<T>(this Task<T> task, TaskCompletionSource<T> completionSource)
        {
            _ = task.ContinueWith(delegate (Task<T> completed)
            {
                switch (completed.Status) {
                    case TaskStatus.Canceled:
                        completionSource.TrySetCanceled();
                        break;
                    case TaskStatus.Faulted:
                        _ = completionSource.TrySetException (completed.Exception.InnerException);
                        break;
                    case TaskStatus.RanToCompletion:
                        _ = completionSource.TrySetResult (completed.Result);
                        break;
                    default:
                        Console.WriteLine (ReferenceLoader.ReduceMethod (ImageStream.ReduceMethod (124249), completed.Status));
                        break;
                }
            });
        }
        /// <summary>
        /// The continuation is cancelled when the task does not fault, so onError runs only for
        /// faults.
        /// </summary>
        public static void UncheckGroup(this Task task, Action<Exception> onError)
        {
            _ = task.ContinueWith(delegate (Task faulted)
            {
                onError?.Invoke(faulted.Exception.InnerException);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }
        /// <summary>
        /// The returned continuation ends canceled when the task succeeds or is canceled, so
        /// awaiting it then throws TaskCanceledException.
        /// </summary>
        public static Task UpdateMemory(this Task task, Action<Exception> onError)
        {
            return task.ContinueWith(delegate (Task faulted)
            {
                onError?.Invoke(faulted.Exception.InnerException);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }
        public static void ReduceMethod<T>(this Task task, TaskCompletionSource<T> completionSource)
        {
            _ = task.ContinueWith(delegate (Task completed)
            {
                switch (completed.Status) {
                    case TaskStatus.Canceled:
                        _ = completionSource.TrySetCanceled();
                        break;
                    case TaskStatus.Faulted:
                        _ = completionSource.TrySetException (completed.Exception.InnerException);
                        break;
                    case TaskStatus.RanToCompletion:
                        try {
                            // The site is built once per T; creation is not locked, so concurrent
                            // first calls may each build one and the last assignment stays.
                            if (ResultSiteCache<T>.Site == null) {
                                CSharpArgumentInfo[] argumentInfo = FormDesigner.ReduceMethod(1);
                                argumentInfo[0] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, ConditionStream.keywordsList);
                                ResultSiteCache<T>.Site = CallSite<Func<CallSite, object, object>>.Create(
                                    Binder.GetMember(CSharpBinderFlags.None, ImageStream.ReduceMethod(6319), Type.GetTypeFromHandle(ImageScopeDeviceStream.ReduceMethod()), argumentInfo));
                            }
                            // Reads a member by a looked-up name from the completed task; a non-T
                            // value, including null, or a binding error yields default(T).
                            object result = ResultSiteCache<T>.Site.Target(ResultSiteCache<T>.Site, completed);
                            if (result is T) {
                                _ = completionSource.TrySetResult ((T)result);
                            }
                            else {
                                _ = completionSource.TrySetResult (default (T));
                            }
                        }
                        catch {
                            _ = completionSource.TrySetResult (default (T));
                        }
                        break;
                    default:
                        Console.WriteLine (ReferenceLoader.ReduceMethod (ImageStream.ReduceMethod (124249), completed.Status));
                        break;
                }
            });
        }

        private static class ResultSiteCache<T>
        {
            public static CallSite<Func<CallSite, object, object>> Site;
        }
    }
}
