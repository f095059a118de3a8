/*
 * Resets the caller's TaskAwaiter of MemoryStream to its default value; nothing here disposes any
 * stream.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace IxdaRex {
    internal sealed class DirectoryTreeVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<MemoryStream> wrapperCount) {
            wrapperCount = default(TaskAwaiter<MemoryStream>);
        }
    }
}
