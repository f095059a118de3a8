/*
 * Holds one shared static array of untyped objects, null until assigned.
 */
namespace IxdaRex
{
    internal sealed class OptionsStackComponentEventArgs
    {
        internal static object[] nameID;
    }
}
