/*
 * Resets a TaskAwaiter<string> passed by ref to default, so it wraps no task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class FileTypeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<string> awaiter)
        {
            awaiter = default(TaskAwaiter<string>);
        }
    }
}
