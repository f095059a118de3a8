/*
 * Resets the caller's FileInvoker variable, passed by reference, to its default value.
 */
namespace IxdaRex {
    internal sealed class OptionsTree {

        internal static void SplitSymbol(ref FileInvoker wrapperCount) {
            wrapperCount = default(FileInvoker);
        }
    }
}
