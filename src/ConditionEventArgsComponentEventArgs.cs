/*
 * Resets a TaskAwaiter<WebSocket> passed by ref to its default value, dropping its reference to
 * any task.
 */
using System.Net.WebSockets;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ConditionEventArgsComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<WebSocket> awaiter)
        {
            awaiter = default(TaskAwaiter<WebSocket>);
        }
    }
}
