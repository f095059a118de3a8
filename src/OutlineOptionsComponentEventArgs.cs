/*
 * Resets the caller's awaiter for a NetworkList task to its default value, which drops the task
 * reference it held.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class OutlineOptionsComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<NetworkList> nameID)
        {
            nameID = new TaskAwaiter<NetworkList>();
        }
    }
}
