/*
 * Holds one shared static ViewLayout reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class IconLayout
    {
        internal static ViewLayout nameID;
    }
}
