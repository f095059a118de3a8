/*
 * Returns the object as an ObjectDisposedException, or null when it is not one.
 */
using System;

namespace IxdaRex {
    internal sealed class DatabaseSet {

        internal static ObjectDisposedException SplitSymbol(object wrapperCount) {
            return wrapperCount as ObjectDisposedException;
        }
    }
}
