/*
 * Resets the caller's TaskAwaiter of ISessionSnapshot arrays, passed by reference, to its default
 * value.
 */
using System.Runtime.CompilerServices;
using Seldevel.Persistence;

namespace IxdaRex {
    internal sealed class DeviceHelperVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<ISessionSnapshot[]> wrapperCount) {
            wrapperCount = default(TaskAwaiter<ISessionSnapshot[]>);
        }
    }
}
