/*
 * Resets the caller's awaiter for a task that returns object to its default value, which releases
 * the task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class PaneProviderComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<object> nameID)
        {
            nameID = new TaskAwaiter<object>();
        }
    }
}
