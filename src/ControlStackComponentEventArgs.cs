/*
 * Resets a TaskAwaiter<ToolboxTable> passed by ref to default, so it wraps no task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ControlStackComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ToolboxTable> awaiter)
        {
            awaiter = default(TaskAwaiter<ToolboxTable>);
        }
    }
}
