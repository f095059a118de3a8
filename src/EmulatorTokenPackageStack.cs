/*
 * Resets the segment to default: no backing array, offset zero and count zero.
 */
using System;

namespace IxdaRex
{
    internal sealed class EmulatorTokenPackageStack
    {
        internal static void HideFile(ref ArraySegment<byte> queryPosition) => queryPosition = default;
    }
}
