/*
 * Resets the caller's IPAddress task awaiter, passed by reference, to default.
 */
using System.Net;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ConditionLoaderPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<IPAddress> queryPosition) => queryPosition = default;
    }
}
