/*
 * Allocates a PacketInformation array of the given length; negative lengths throw
 * OverflowException.
 */
using Seldevel.Common;
using Seldevel.PacketGenerator;
using IxdaRex;

namespace IxdaRex
{
    internal sealed class BitmapContext
    {
        internal static PacketInformation[] ReduceMethod(int keywordsList)
        {
            return new PacketInformation[keywordsList];
        }
    }
}
