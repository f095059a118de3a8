/*
 * Resets the caller's awaiter for a task yielding an (int, int, AspectInvoker) tuple to its
 * default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class MethodInvokerComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<(int, int, AspectInvoker)> nameID)
        {
            nameID = default;
        }
    }
}
