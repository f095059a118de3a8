/*
 * Allocates a ServerInvoker array of the given length; negative lengths throw OverflowException.
 */
namespace IxdaRex {
    internal sealed class OutlineSerializer {

        internal static ServerInvoker[] SplitSymbol(int wrapperCount) {
            return new ServerInvoker[wrapperCount];
        }
    }
}
