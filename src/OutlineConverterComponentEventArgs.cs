/*
 * Holds one shared static MemoryStream reference, null until it is assigned.
 */
using System.IO;

namespace IxdaRex
{
    internal sealed class OutlineConverterComponentEventArgs
    {
        internal static MemoryStream nameID;
    }
}
