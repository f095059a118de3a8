/*
 * Resets the configured awaiter of an int task, the kind that ConfigureAwait returns, to its
 * default value, so the variable no longer refers to the task it awaited.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class StubEditorDeviceStream
    {
        internal static void ReduceMethod(ref ConfiguredTaskAwaitable<int>.ConfiguredTaskAwaiter keywordsList)
        {
            keywordsList = default(ConfiguredTaskAwaitable<int>.ConfiguredTaskAwaiter);
        }
    }
}
