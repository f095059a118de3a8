/*
 * Holds one shared static enumerator over strings, null until it is assigned.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class NodeTreeComponentEventArgs
    {
        internal static IEnumerator<string> nameID;
    }
}
