/*
 * Resets the caller's TaskAwaiter of EditorAttribute, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class DatabaseLoaderVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<EditorAttribute> wrapperCount) {
            wrapperCount = default(TaskAwaiter<EditorAttribute>);
        }
    }
}
