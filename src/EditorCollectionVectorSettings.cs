/*
 * Resets the caller's TaskAwaiter of RemoteLicense, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;
using Seldevel.Licensing;

namespace IxdaRex {
    internal sealed class EditorCollectionVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<RemoteLicense> wrapperCount) {
            wrapperCount = default(TaskAwaiter<RemoteLicense>);
        }
    }
}
