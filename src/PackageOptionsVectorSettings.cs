/*
 * Allocates an array of string-object pairs, each starting as (null, null).
 */
namespace IxdaRex {
    internal sealed class PackageOptionsVectorSettings {

        internal static (string, object)[] SplitSymbol(int wrapperCount) {
            return new (string, object)[wrapperCount];
        }
    }
}
