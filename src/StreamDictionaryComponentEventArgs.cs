/*
 * Holds one shared static ConnectionDesigner reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class StreamDictionaryComponentEventArgs
    {
        internal static ConnectionDesigner nameID;
    }
}
