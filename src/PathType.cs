/*
 * Allocates a new PacketGenInfo array of the given length. Elements start at their default value,
 * and a negative length throws OverflowException.
 */
using System.Windows;
using System.Windows.Controls;

#pragma warning disable 649
#pragma warning disable 169

namespace IxdaRex {
    internal sealed class PathType {
        internal static Seldevel.PacketGenerator.PacketGenInfo[] DetachControl(int length) {
            return new Seldevel.PacketGenerator.PacketGenInfo[length];
        }
    }
}
