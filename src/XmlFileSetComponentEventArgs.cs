/*
 * Holds one shared static array of AspectInvoker values, null until assigned.
 */
namespace IxdaRex
{
    internal sealed class XmlFileSetComponentEventArgs
    {
        internal static AspectInvoker[] nameID;
    }
}
