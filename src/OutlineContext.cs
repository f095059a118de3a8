/*
 * Wraps a WebSocket and an AddinStream, runs two background tasks over them once started, and
 * reports their progress through task completion sources and dataflow buffers. RegisterIcon may be
 * called only once; it starts the tasks from DeleteAddin and SelectVector, sets js and jq as each
 * one ends, and sets lockDisposed and runs the LoadConnection handlers when the first of them
 * ends. Handlers for both events are stored with lock-free swaps, so callers on any thread can add
 * or remove them. Dispose completes both buffer blocks, cancels the token source and disposes the
 * socket, each step guarded on its own.
 */
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace IxdaRex
{
    public partial class OutlineContext : IDisposable
    {
        public const int wrapperCount = 125000;

        public readonly WebSocket jm;
        private readonly AddinStream stream;
        /// <summary>
        /// Completed, like addressAvailable, in Dispose.
        /// </summary>
        public readonly BufferBlock<object> jl = new BufferBlock<object>();
        public readonly BufferBlock<object> addressAvailable = new BufferBlock<object>();
        /// <summary>
        /// Set once the SelectVector task ends, whether it succeeded, faulted or was cancelled; js
        /// does the same for the DeleteAddin task.
        /// </summary>
        public readonly TaskCompletionSource<object> jq = new TaskCompletionSource<object>();
        public readonly TaskCompletionSource<object> js = new TaskCompletionSource<object>();
        /// <summary>
        /// Set when the first of the two tasks ends, just before the LoadConnection handlers run.
        /// </summary>
        public readonly TaskCompletionSource<object> lockDisposed = new TaskCompletionSource<object>();
        private Action<Exception> errorHandlers;
        private Action closedHandlers;
        private CancellationTokenSource cancellation;
        private Task sendTask;
        private Task receiveTask;
        private bool hasClosed;
        private bool hasStarted;

        /// <summary>
        /// When no token source is passed, a new one is made; either way Dispose cancels it, so a
        /// source shared with other code is cancelled for them too.
        /// </summary>
        public OutlineContext(WebSocket wrapperCount, AddinStream addressAvailable, CancellationTokenSource lockDisposed = null)
        {
            jm = wrapperCount;
            stream = addressAvailable;
            cancellation = lockDisposed ?? new CancellationTokenSource();
        }

        public event Action<Exception> SplitSymbol
        {
            add
            {
                Action<Exception> current = errorHandlers;
                Action<Exception> eventHandler;
                do
                {
                    eventHandler = current;
                    Action<Exception> value2 = (Action<Exception>)Delegate.Combine(eventHandler, value);
                    // CompareExchange stores the new delegate list only if no other thread changed
                    // the field since it was read; otherwise the loop retries with the value it
                    // found, so a concurrent add or remove is not overwritten.
                    current = Interlocked.CompareExchange(ref errorHandlers, value2, eventHandler);
                }
                while ((object)current != eventHandler);
            }
            remove
            {
                Action<Exception> current = errorHandlers;
                Action<Exception> eventHandler;
                do
                {
                    eventHandler = current;
                    Action<Exception> value2 = (Action<Exception>)Delegate.Remove(eventHandler, value);
                    current = Interlocked.CompareExchange(ref errorHandlers, value2, eventHandler);
                }
                while ((object)current != eventHandler);
            }
        }

        public event Action LoadConnection
        {
            add
            {
                Action current = closedHandlers;
                Action eventHandler;
                do
                {
                    eventHandler = current;
                    Action value2 = (Action)Delegate.Combine(eventHandler, value);
                    current = Interlocked.CompareExchange(ref closedHandlers, value2, eventHandler);
                }
                while ((object)current != eventHandler);
            }
            remove
            {
                Action current = closedHandlers;
                Action eventHandler;
                do
                {
                    eventHandler = current;
                    Action value2 = (Action)Delegate.Remove(eventHandler, value);
                    current = Interlocked.CompareExchange(ref closedHandlers, value2, eventHandler);
                }
                while ((object)current != eventHandler);
            }
        }

        public bool HasClosed
        {
            get
            {
                return hasClosed;
            }
            private set
            {
                hasClosed = value;
            }
        }

        public bool HasStarted
        {
            get
            {
                return hasStarted;
            }
            private set
            {
                hasStarted = value;
            }
        }

        public void RegisterIcon()
        {
            // A second call throws, so the two tasks are never started twice.
            if (HasStarted)
            {
                throw new Exception(string.Format(MemoryTree.SplitSymbol(804), MemoryTree.SplitSymbol(843)));
            }
            HasStarted = true;
            receiveTask = DeleteAddin();
            // ContinueWith without options runs even when the task faults or is cancelled, and
            // TrySetResult returns false rather than throwing if the source is already set.
            Task<bool> continuation = receiveTask.ContinueWith((Task wrapperCount) => js.TrySetResult(null));
            sendTask = SelectVector();
            Task<bool> continuation2 = sendTask.ContinueWith((Task wrapperCount) => jq.TrySetResult(null));
            // WhenAny completes as soon as either task ends, so the close signal does not wait for
            // the other task.
            Task.WhenAny(receiveTask, sendTask).ContinueWith(delegate(Task<Task> wrapperCount)
            {
                bool num = lockDisposed.TrySetResult(null);
                // Read into a local so a concurrent removal of the last handler cannot null the
                // field between the check and the call.
                Action eventHandler = closedHandlers;
                if (eventHandler == null)
                {
                    return;
                }
                eventHandler();
            });
        }

        public void Dispose()
        {
            // Each step has its own try, so one step that throws does not skip the later ones; any
            // exception is discarded.
            try
            {
                jl.Complete();
            }
            catch
            {
            }
            try
            {
                addressAvailable.Complete();
            }
            catch
            {
            }
            try
            {
                cancellation.Cancel();
            }
            catch
            {
            }
            try
            {
                jm.Dispose();
            }
            catch
            {
            }
        }
    }
}
