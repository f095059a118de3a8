/*
 * Resets a TaskAwaiter<SolutionInfo> passed by ref to its default value, so it holds no task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class DeviceProviderComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<SolutionInfo> awaiter)
        {
            awaiter = default(TaskAwaiter<SolutionInfo>);
        }
    }
}
