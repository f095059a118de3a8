/*
 * Holds one shared static XmlFileStack reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class StreamLoaderComponentEventArgs
    {
        internal static XmlFileStack nameID;
    }
}
