/*
 * Compares two PropertyInfo values with the == operator; two nulls compare equal, one null does
 * not.
 */
using System.Reflection;

namespace IxdaRex {
    internal sealed class DomainStreamVectorSettings {

        internal static bool SplitSymbol(PropertyInfo wrapperCount, PropertyInfo addressAvailable) {
            return wrapperCount == addressAvailable;
        }
    }
}
