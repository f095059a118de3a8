/*
 * Holds one shared static ILicense reference, null until it is assigned.
 */
using Seldevel.Licensing;

namespace IxdaRex
{
    internal sealed class MenuItemOptionsComponentEventArgs
    {
        internal static ILicense nameID;
    }
}
