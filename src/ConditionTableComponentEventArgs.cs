/*
 * Holds one shared static ActivityFactory reference, null until something assigns it.
 */
namespace IxdaRex
{
    internal sealed class ConditionTableComponentEventArgs
    {
        internal static ActivityFactory nameID;
    }
}
