/*
 * Holds one shared static DirectoryOptions reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class ViewLayoutComponentEventArgs
    {
        internal static DirectoryOptions nameID;
    }
}
