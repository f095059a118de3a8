/*
 * Resets the caller's awaiter for an ImageStream task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ResourceAttributeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<ImageStream> nameID)
        {
            nameID = new TaskAwaiter<ImageStream>();
        }
    }
}
