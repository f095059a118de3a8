/*
 * Resets the caller's awaiter for a task that yields a Task back to its default value.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IxdaRex {
    internal sealed class DirectorySerializerVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<Task> wrapperCount) {
            wrapperCount = default(TaskAwaiter<Task>);
        }
    }
}
