/*
 * Resets the caller's awaiter for an (int, int, ImageQueue) tuple result to default.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class DockingPaneResolverPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<(int, int, ImageQueue)> queryPosition) => queryPosition = default;
    }
}
