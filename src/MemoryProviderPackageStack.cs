/*
 * Resets the caller's ConfiguredTaskAwaiter for an int task to default through the reference.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class MemoryProviderPackageStack
    {
        internal static void HideFile(ref ConfiguredTaskAwaitable<int>.ConfiguredTaskAwaiter queryPosition) => queryPosition = default;
    }
}
