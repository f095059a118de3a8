/*
 * Resets the caller's awaiter for an ActivatorProvider task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class FunctionComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ActivatorProvider> nameID)
        {
            nameID = new TaskAwaiter<ActivatorProvider>();
        }
    }
}
