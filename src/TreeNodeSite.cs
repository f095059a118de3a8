/*
 * Holds one assembly-wide static ProjectSet slot, which starts at its type's default value.
 */
namespace IxdaRex
{
    internal sealed class TreeNodeSite
    {
        internal static ProjectSet keywordsList;
    }
}
