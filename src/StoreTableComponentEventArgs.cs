/*
 * Resets the caller's awaiter for an EditorSet task to its default value, which drops its
 * reference to the task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class StoreTableComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<EditorSet> nameID)
        {
            nameID = new TaskAwaiter<EditorSet>();
        }
    }
}
