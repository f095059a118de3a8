/*
 * Resets the caller's byte ArraySegment to default: no array, offset zero, count zero.
 */
using System;

namespace IxdaRex {
    internal sealed class DriveStackVectorSettings {

        internal static void SplitSymbol(ref ArraySegment<byte> wrapperCount) {
            wrapperCount = default(ArraySegment<byte>);
        }
    }
}
