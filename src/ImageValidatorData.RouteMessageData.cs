/*
 * Resets the caller's TaskAwaiter<string> to its default value through the reference.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class LineSerializerPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<string> queryPosition) => queryPosition = default;
    }
}
