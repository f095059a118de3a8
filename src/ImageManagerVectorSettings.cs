/*
 * Returns the runtime type handle of the JavascriptPacketGen type from Seldevel.PacketGenerator.
 */
using System;
using Seldevel.PacketGenerator;

namespace IxdaRex {
    internal sealed class ImageManagerVectorSettings {

        internal static RuntimeTypeHandle SplitSymbol() {
            return typeof(JavascriptPacketGen).TypeHandle;
        }
    }
}
