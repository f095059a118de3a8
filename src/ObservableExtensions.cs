using System;

namespace IxdaRex
{
    /// <summary>
    /// Subscribes an observer, passing an exception its OnNext throws to onError instead of
    /// ending the subscription (EditorInvoker's hub message handlers).
    /// </summary>
    internal static class ObservableExtensions
    {
        internal static IDisposable Subscribe<T>(this IObservable<T> source, IObserver<T> observer, Action<Exception> onError)
        {
            return source.Subscribe(
                value =>
                {
                    try
                    {
                        observer.OnNext(value);
                    }
                    catch (Exception e)
                    {
                        onError(e);
                    }
                },
                observer.OnError,
                observer.OnCompleted);
        }
    }
}
