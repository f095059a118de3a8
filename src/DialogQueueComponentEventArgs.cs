/*
 * Resets a TaskAwaiter<SessionPersistenceMode> passed by ref to its default value, so it holds no
 * task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Persistence;

namespace IxdaRex
{
    internal sealed class DialogQueueComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<SessionPersistenceMode> awaiter)
        {
            awaiter = default(TaskAwaiter<SessionPersistenceMode>);
        }
    }
}
