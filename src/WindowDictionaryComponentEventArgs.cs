/*
 * Holds one shared static array of PacketInformation entries, null until assigned.
 */
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    internal sealed class WindowDictionaryComponentEventArgs
    {
        internal static PacketInformation[] nameID;
    }
}
