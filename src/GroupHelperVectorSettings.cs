/*
 * Resets the caller's TaskAwaiter of ExceptionBundle, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;
using Seldevel.ExceptionManagement;

namespace IxdaRex {
    internal sealed class GroupHelperVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<ExceptionBundle> wrapperCount) {
            wrapperCount = default(TaskAwaiter<ExceptionBundle>);
        }
    }
}
