/*
 * Throttles values so the callback runs at most once per timer interval. The first value in a
 * quiet period goes through at once and starts the timer; later values in that window overwrite
 * one pending slot, and the tick delivers only the latest. Example: A, B, C in one window invoke A
 * at once and C at the tick.
 */
using System;

namespace IxdaRex
{
    public static class ActivatorEventArgs
    {
        private sealed class WindowList<T0>
        {
            public System.Windows.Threading.DispatcherTimer keywordsList;
            public bool isThrottled;
            public T0 pendingValue;
            public bool hasPendingValue;
            public System.Action<T0> callback;
            public WindowList()
            {
            }
            /// <summary>
            /// Clears the throttle before delivering the pending value, so a value sent from inside
            /// that callback passes straight through.
            /// </summary>
            internal void ReduceMethod(object keywordsList, System.EventArgs pathHandle)
            {
                this.keywordsList.Stop();
                isThrottled = false;
                if (hasPendingValue)
                {
                    T0 pendingValue = this.pendingValue;
                    this.pendingValue = default(T0);
                    hasPendingValue = false;
                    callback.Invoke(pendingValue);
                }
            }
            /// <summary>
            /// While throttled the value only replaces the pending one; otherwise it is delivered
            /// now and a new window opens.
            /// </summary>
            internal void UncheckGroup(T0 keywordsList)
            {
                if (isThrottled)
                {
                    pendingValue = keywordsList;
                    hasPendingValue = true;
                }
                else
                {
                    isThrottled = true;
                    callback.Invoke(keywordsList);
                    this.keywordsList.Start();
                }
            }
        }
    }
}
