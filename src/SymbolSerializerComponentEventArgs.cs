/*
 * Allocates an array of (string, object) tuples of the given length, with each slot holding (null,
 * null).
 */
namespace IxdaRex
{
    internal sealed class SymbolSerializerComponentEventArgs
    {
        internal static (string, object)[] PublishIcon(int nameID)
        {
            return new (string, object)[nameID];
        }
    }
}
