/*
 * Resets the caller's awaiter for a task that returns long to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class StoreDictionaryComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<long> nameID)
        {
            nameID = new TaskAwaiter<long>();
        }
    }
}
