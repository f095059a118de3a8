/*
 * Resets the caller's TaskAwaiter of nullable SessionPersistenceMode, passed by reference, to its
 * default value.
 */
using System.Runtime.CompilerServices;
using Seldevel.Persistence;

namespace IxdaRex {
    internal sealed class FileCollectionVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<SessionPersistenceMode?> wrapperCount) {
            wrapperCount = default(TaskAwaiter<SessionPersistenceMode?>);
        }
    }
}
