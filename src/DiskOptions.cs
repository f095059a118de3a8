/*
 * Casts an object to string; non-string objects throw InvalidCastException.
 */
namespace IxdaRex {
    internal sealed class DiskOptions {

        internal static string SplitSymbol(object wrapperCount) {
            return (string)wrapperCount;
        }
    }
}
