/*
 * Resets the caller's awaiter for a nullable SessionPersistenceMode task to default through the
 * reference.
 */
using System.Runtime.CompilerServices;
using Seldevel.Persistence;

namespace IxdaRex
{
    internal sealed class EmulatorStackPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<SessionPersistenceMode?> queryPosition) => queryPosition = default;
    }
}
