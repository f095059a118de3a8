/*
 * Holds one shared static DiskType reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class PluginDictionaryComponentEventArgs
    {
        internal static DiskType nameID;
    }
}
