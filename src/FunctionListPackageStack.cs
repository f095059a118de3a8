/*
 * Resets the caller's awaiter for an ISessionSnapshot array task to default through the reference.
 */
using System.Runtime.CompilerServices;
using Seldevel.Persistence;

namespace IxdaRex
{
    internal sealed class FunctionListPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<ISessionSnapshot[]> queryPosition) => queryPosition = default;
    }
}
