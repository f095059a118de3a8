/*
 * Returns the object as a SocketException, or null when it is not one.
 */
using System.Net.Sockets;

namespace IxdaRex {
    internal sealed class LineOptions {

        internal static SocketException SplitSymbol(object wrapperCount) {
            return wrapperCount as SocketException;
        }
    }
}
