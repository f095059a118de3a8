/*
 * Holds one shared static FormStream reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class NodeInvokerComponentEventArgs
    {
        internal static FormStream nameID;
    }
}
