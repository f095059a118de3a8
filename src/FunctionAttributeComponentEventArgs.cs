/*
 * Holds one shared static Dialog reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class FunctionAttributeComponentEventArgs
    {
        internal static Dialog nameID;
    }
}
