/*
 * Holds one shared static GroupTable reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class GroupServiceComponentEventArgs
    {
        internal static GroupTable nameID;
    }
}
