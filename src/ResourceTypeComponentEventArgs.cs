/*
 * Holds one shared static FunctionLoader reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class ResourceTypeComponentEventArgs
    {
        internal static FunctionLoader nameID;
    }
}
