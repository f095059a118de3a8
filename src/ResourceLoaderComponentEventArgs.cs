/*
 * Resets the caller's awaiter for an IPHostEntry task to its default value, which drops its
 * reference to the task.
 */
using System.Net;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ResourceLoaderComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<IPHostEntry> nameID)
        {
            nameID = new TaskAwaiter<IPHostEntry>();
        }
    }
}
