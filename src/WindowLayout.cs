/*
 * Holds one internal static PartitionEventArgs slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class WindowLayout
    {
        internal static PartitionEventArgs keywordsList;
    }
}
