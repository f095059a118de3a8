/*
 * Resets the caller's TaskAwaiter of IZeroconfHost, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;
using Zeroconf;

namespace IxdaRex {
    internal sealed class FormInvokerVectorSettings {

        internal static void SplitSymbol(ref TaskAwaiter<IZeroconfHost> wrapperCount) {
            wrapperCount = default(TaskAwaiter<IZeroconfHost>);
        }
    }
}
