/*
 * Holds one shared static FileInfo reference, null until it is assigned.
 */
using System.IO;

namespace IxdaRex
{
    internal sealed class DirectorySiteComponentEventArgs
    {
        internal static FileInfo nameID;
    }
}
