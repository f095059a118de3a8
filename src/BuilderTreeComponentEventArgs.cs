/*
 * Resets a TaskAwaiter<ISentinelConnectionInfo> passed by ref to its default value, detaching it
 * from any task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class BuilderTreeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ISentinelConnectionInfo> awaiter)
        {
            awaiter = default(TaskAwaiter<ISentinelConnectionInfo>);
        }
    }
}
