/*
 * Resets a TaskAwaiter<SelectionTree> passed by ref to default, so it wraps no task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ControlSerializerComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<SelectionTree> awaiter)
        {
            awaiter = default(TaskAwaiter<SelectionTree>);
        }
    }
}
