/*
 * Resets a TaskAwaiter over a task of IEnumerable<DirectoryOptions>, passed by ref, to its default
 * value, so it refers to no task.
 */
namespace IxdaRex
{
    internal sealed class ClientDesignerComponentEventArgs
    {
        internal static void PublishIcon(ref System.Runtime.CompilerServices.TaskAwaiter<System.Collections.Generic.IEnumerable<DirectoryOptions>> awaiter)
        {
            awaiter = default(System.Runtime.CompilerServices.TaskAwaiter<System.Collections.Generic.IEnumerable<DirectoryOptions>>);
        }
    }
}
