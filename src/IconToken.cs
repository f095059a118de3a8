/*
 * Rx extension methods that stop exceptions thrown by callbacks or selectors from escaping into
 * the pipeline and route them to an onError callback instead. IconToken provides guarded
 * subscriptions, a hot shared stream that resubscribes once after an error, and a projection that
 * drops items whose selector fails. PathSet adds a throttle that delivers one value at once and
 * keeps only the latest value that arrives during the wait.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace IxdaRex
{
    public static class IconToken
    {
        public static IDisposable SubscribeSafe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            // Only onNext is guarded here; no error or completion handler is passed to Subscribe.
            return source.Subscribe((T packet) =>
            {
                try
                {
                    onNext(packet);
                }
                catch (Exception e)
                {
                    onError?.Invoke(e);
                }
            });
        }

        public static IDisposable SubscribeSafe<T>(this IObservable<T> source, IObserver<T> observer, Action<Exception> onError)
        {
            // Each observer callback is wrapped separately, so a throwing observer is reported to
            // onError instead of propagating back into the source.
            void OnNext(T packet)
            {
                try
                {
                    observer.OnNext(packet);
                }
                catch (Exception e)
                {
                    onError?.Invoke(e);
                }
            }
            void OnError(Exception error)
            {
                try
                {
                    observer.OnError(error);
                }
                catch (Exception e)
                {
                    onError?.Invoke(e);
                }
            }
            void OnCompleted()
            {
                try
                {
                    observer.OnCompleted();
                }
                catch (Exception e)
                {
                    onError?.Invoke(e);
                }
            }

            return source.Subscribe(OnNext, OnError, OnCompleted);
        }

        public static IObservable<T> ToHot<T>(this IObservable<T> source, Action<Exception> onError)
        {
            Func<IObservable<T>> createHot = () =>
            {
                // Only OnNext and OnError are forwarded from source. Connecting at once makes this hot, so
                // values emitted before anyone subscribes are lost.
                var published = Observable.Create<T>(observer => source.Subscribe(observer.OnNext, observer.OnError)).Publish();
                var connection = published.Connect();
                return published;
            };

            // createHot runs immediately, so the source is subscribed as soon as ToHot is called.
            // Catch swaps in a fresh hot stream only on the first error; the replacement is not
            // wrapped again, so a second error reaches subscribers.
            return createHot().Catch<T, Exception>(error =>
            {
                onError?.Invoke(error);
                return createHot();
            });
        }

        public static IObservable<TResult> SelectSafe<TSource, TResult>(this IObservable<TSource> source,
                                                                        Func<TSource, TResult> resultSelector,
                                                                        Action<Exception> onError = null)
        {
            // Observable.Start runs each selector call on a scheduler and SelectMany merges the
            // results, so output order can differ from input order. A throwing selector loses only
            // its own value.
            return source.SelectMany(value => Observable
                        .Start(() => resultSelector(value))
                        .Catch<TResult, Exception>(error =>
                        {
                            onError?.Invoke(error);
                            return Observable.Empty<TResult>();
                        }));
        }
    }

    public static class PathSet
    {
        public static IDisposable SubscribeThrottled<T>(this IObservable<T> source, TimeSpan delay, Action<T> onNext)
        {
            // busy marks an open delay window; pending holds only the latest value that arrived
            // during that window.
            var busy = false;
            var pending = default(T);
            var gate = new object();

            return source.Subscribe((T value) =>
            {
                lock (gate)
                {
                    if (busy)
                    {
                        // Earlier pending values are overwritten: with a 100 ms delay and values
                        // A, B and C at 0, 10 and 20 ms, A is delivered at once, C at about 100
                        // ms, and B never.
                        pending = value;
                        return;
                    }
                    busy = true;
                    // onNext runs while holding gate, so deliveries never overlap.
                    onNext(value);
                }

                Task.Delay(delay).ContinueWith(_ =>
                {
                    lock (gate)
                    {
                        busy = false;
                        // A pending value equal to default(T), such as null or 0, counts as absent
                        // and is never delivered. This deferred delivery opens no new window, so
                        // the next value passes straight through.
                        if (!object.Equals(pending, default(T)))
                        {
                            var next = pending;
                            pending = default(T);
                            onNext(next);
                        }
                    }
                });
            });
        }
    }
}
