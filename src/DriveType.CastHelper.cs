/*
 * Casts an object to LineStream; other types throw InvalidCastException.
 */
namespace IxdaRex {
    internal sealed class DriveType {

        internal static LineStream SplitSymbol(object wrapperCount) {
            return (LineStream)wrapperCount;
        }
    }
}
