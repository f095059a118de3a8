/*
 * Resets the caller's TaskAwaiter of SsdpDevice, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;
using SsdpRadar;

namespace IxdaRex {
    internal sealed class DirectoryHelperVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<SsdpDevice> wrapperCount) {
            wrapperCount = default(TaskAwaiter<SsdpDevice>);
        }
    }
}
