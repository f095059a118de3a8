/*
 * Resets a TaskAwaiter<ExceptionBundle> passed by ref to its default value, leaving it attached to
 * no task.
 */
using System.Runtime.CompilerServices;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    internal sealed class ConnectionStreamComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ExceptionBundle> awaiter)
        {
            awaiter = default(TaskAwaiter<ExceptionBundle>);
        }
    }
}
