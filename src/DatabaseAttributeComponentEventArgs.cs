/*
 * Resets a byte ArraySegment passed by ref to default: no backing array, with offset and count
 * zero.
 */
using System;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class DatabaseAttributeComponentEventArgs
    {
        internal static void PublishIcon(ref ArraySegment<byte> segment)
        {
            segment = default(ArraySegment<byte>);
        }
    }
}
