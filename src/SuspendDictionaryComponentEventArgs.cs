/*
 * Holds one shared static list of IHost items, null until assigned.
 */
using System.Collections.Generic;
using Seldevel.Model;

namespace IxdaRex
{
    internal sealed class SuspendDictionaryComponentEventArgs
    {
        internal static IList<IHost> nameID;
    }
}
