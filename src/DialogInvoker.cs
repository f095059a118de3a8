/*
 * Holds one shared static ContextTable reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class DialogInvoker
    {
        internal static ContextTable nameID;
    }
}
