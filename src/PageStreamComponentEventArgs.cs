/*
 * Resets the caller's awaiter for a SentinelInfoWithSessionCounts task to its default value, which
 * drops the task reference it held.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class PageStreamComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<SentinelInfoWithSessionCounts> nameID)
        {
            nameID = new TaskAwaiter<SentinelInfoWithSessionCounts>();
        }
    }
}
