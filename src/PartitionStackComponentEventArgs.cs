/*
 * Holds one shared static ToolboxTable reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class PartitionStackComponentEventArgs
    {
        internal static ToolboxTable nameID;
    }
}
