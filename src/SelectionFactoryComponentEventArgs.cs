/*
 * Holds one shared static enumerator over PluginToken values, null until assigned.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class SelectionFactoryComponentEventArgs
    {
        internal static IEnumerator<PluginToken> nameID;
    }
}
