/*
 * Resets the caller's TaskAwaiter of DockingPaneResolver arrays, passed by reference, to its
 * default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class DriveSettingsVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<DockingPaneResolver[]> wrapperCount) {
            wrapperCount = default(TaskAwaiter<DockingPaneResolver[]>);
        }
    }
}
