/*
 * Resets the caller's awaiter for a WebSocketReceiveResult task to its default value, which drops
 * the task reference it held.
 */
using System.Net.WebSockets;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class VectorConverterComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<WebSocketReceiveResult> nameID)
        {
            nameID = new TaskAwaiter<WebSocketReceiveResult>();
        }
    }
}
