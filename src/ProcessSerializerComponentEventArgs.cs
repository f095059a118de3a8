/*
 * Resets the caller's awaiter for a task yielding a pair of WebSocketReceiveResult and
 * MemoryStream to its default value.
 */
using System.IO;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ProcessSerializerComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<(WebSocketReceiveResult, MemoryStream)> nameID)
        {
            nameID = new TaskAwaiter<(WebSocketReceiveResult, MemoryStream)>();
        }
    }
}
