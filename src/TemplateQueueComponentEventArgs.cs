/*
 * Resets the caller's awaiter for a TcpClient task to its default value; no client is closed.
 */
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class TemplateQueueComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<TcpClient> nameID)
        {
            nameID = default(TaskAwaiter<TcpClient>);
        }
    }
}
