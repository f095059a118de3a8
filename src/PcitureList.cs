/*
 * Holds one shared static LineLayout reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class PcitureList
    {
        internal static LineLayout nameID;
    }
}
