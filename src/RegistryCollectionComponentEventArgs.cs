/*
 * Holds one shared static array of TextFileContext values, null until assigned.
 */
namespace IxdaRex
{
    internal sealed class RegistryCollectionComponentEventArgs
    {
        internal static TextFileContext[] nameID;
    }
}
