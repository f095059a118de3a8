/*
 * Resets the caller's awaiter for a string[] task to its default value, which drops its reference
 * to the task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class SymbolStackComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<string[]> nameID)
        {
            nameID = default(TaskAwaiter<string[]>);
        }
    }
}
