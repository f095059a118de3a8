/*
 * Resets the caller's TaskAwaiter of ILicense, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;
using Seldevel.Licensing;

namespace IxdaRex {
    internal sealed class FileInvokerVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<ILicense> wrapperCount) {
            wrapperCount = default(TaskAwaiter<ILicense>);
        }
    }
}
