/*
 * Holds one shared static SelectionOptions reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class PartitionContextComponentEventArgs
    {
        internal static SelectionOptions nameID;
    }
}
