/*
 * Resets the caller's awaiter for an IPAddress task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;
using System.Net;

namespace IxdaRex
{
    internal sealed class NodeEditorComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<IPAddress> nameID)
        {
            nameID = new TaskAwaiter<IPAddress>();
        }
    }
}
