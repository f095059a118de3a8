/*
 * Holds one shared static read-only collection of ViewLayout, null until assigned.
 */
using System.Collections.ObjectModel;

namespace IxdaRex
{
    internal sealed class PackageStreamComponentEventArgs
    {
        internal static ReadOnlyCollection<ViewLayout> nameID;
    }
}
