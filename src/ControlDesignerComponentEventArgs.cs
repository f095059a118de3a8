/*
 * Resets a TaskAwaiter<bool[]> passed by ref to default, so it wraps no task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ControlDesignerComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<bool[]> awaiter)
        {
            awaiter = default(TaskAwaiter<bool[]>);
        }
    }
}
