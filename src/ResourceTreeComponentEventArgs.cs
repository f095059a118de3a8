/*
 * Holds one shared static Process reference, null until it is assigned.
 */
using System.Diagnostics;

namespace IxdaRex
{
    internal sealed class ResourceTreeComponentEventArgs
    {
        internal static Process nameID;
    }
}
