/*
 * Holds one shared static StreamWriter reference, null until it is assigned.
 */
using System.IO;

namespace IxdaRex
{
    internal sealed class ToolboxTableComponentEventArgs
    {
        internal static StreamWriter nameID;
    }
}
