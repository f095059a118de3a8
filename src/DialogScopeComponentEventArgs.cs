/*
 * Resets a TaskAwaiter<byte[]> passed by ref to default, so it wraps no task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class DialogScopeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<byte[]> awaiter)
        {
            awaiter = default(TaskAwaiter<byte[]>);
        }
    }
}
