/*
 * Resets the caller's configured awaiter for an int task to its default value, which releases the
 * task.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class SymbolManagerComponentEventArgs
    {
        internal static void PublishIcon(ref ConfiguredTaskAwaitable<int>.ConfiguredTaskAwaiter nameID) => nameID = new ConfiguredTaskAwaitable<int>.ConfiguredTaskAwaiter();
    }
}
