/*
 * Resets the caller's TaskAwaiter of FileCollection, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class PageFactoryVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<FileCollection> wrapperCount) {
            wrapperCount = default(TaskAwaiter<FileCollection>);
        }
    }
}
