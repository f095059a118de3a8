/*
 * Resets the caller's awaiter for an AspectInvoker[] task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class OutlineInvokerComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<AspectInvoker[]> nameID)
        {
            nameID = default;
        }
    }
}
