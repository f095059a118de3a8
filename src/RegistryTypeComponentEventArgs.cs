/*
 * Holds one shared static list of ViewLayout items, null until assigned.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class RegistryTypeComponentEventArgs
    {
        internal static List<ViewLayout> nameID;
    }
}
