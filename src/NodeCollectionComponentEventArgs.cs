/*
 * Resets the caller's awaiter for a ClientSentinelInfo[] task to its default value, which drops
 * its reference to the task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class NodeCollectionComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ClientSentinelInfo[]> nameID)
        {
            nameID = new TaskAwaiter<ClientSentinelInfo[]>();
        }
    }
}
