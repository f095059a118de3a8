/*
 * Resets the caller's awaiter for a MemoryStream task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;
using System.IO;

namespace IxdaRex
{
    internal sealed class StubScopeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<MemoryStream> nameID)
        {
            nameID = new TaskAwaiter<MemoryStream>();
        }
    }
}
