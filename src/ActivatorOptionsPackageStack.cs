/*
 * Clears the caller's TaskAwaiter of ICollector by assigning default through the reference.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class ActivatorOptionsPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<ICollector> queryPosition) => queryPosition = default;
    }
}
