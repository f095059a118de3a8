/*
 * Resets the caller's non-generic TaskAwaiter to its default value, which drops its reference to
 * the task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ToolbarTableComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter nameID)
        {
            nameID = default(TaskAwaiter);
        }
    }
}
