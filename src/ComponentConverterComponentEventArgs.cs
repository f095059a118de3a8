/*
 * Clears a TaskAwaiter<FileInfo> passed by ref to its default value so it holds no task.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ComponentConverterComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<FileInfo> awaiter)
        {
            awaiter = default(TaskAwaiter<FileInfo>);
        }
    }
}
