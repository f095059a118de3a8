/*
 * Holds one shared static NGraphics ImageSourceImage reference, null until assigned.
 */
using NGraphics;

namespace IxdaRex
{
    internal sealed class PartitionScopeComponentEventArgs
    {
        internal static ImageSourceImage nameID;
    }
}
