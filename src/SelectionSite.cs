/*
 * Holds one shared static IComment reference, null until it is assigned.
 */
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class SelectionSite
    {
        internal static IComment nameID;
    }
}
