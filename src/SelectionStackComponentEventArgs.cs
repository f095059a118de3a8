/*
 * Holds one shared static MagHubClientSettings reference, null until it is assigned.
 */
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class SelectionStackComponentEventArgs
    {
        internal static MagHubClientSettings nameID;
    }
}
