/*
 * Casts an object to ActivatorHelper; other types throw InvalidCastException.
 */
namespace IxdaRex {
    internal sealed class EditorQueue {

        internal static ActivatorHelper SplitSymbol(object wrapperCount) {
            return (ActivatorHelper)wrapperCount;
        }
    }
}
