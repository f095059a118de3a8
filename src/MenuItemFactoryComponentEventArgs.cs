/*
 * Holds one shared static SelectionTree reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class MenuItemFactoryComponentEventArgs
    {
        internal static SelectionTree nameID;
    }
}
