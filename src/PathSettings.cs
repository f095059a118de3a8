/*
 * Holds one assembly-wide static PartitionResolver slot, which starts at its type's default value.
 */
namespace IxdaRex
{
    internal sealed class PathSettings
    {
        internal static PartitionResolver keywordsList;
    }
}
