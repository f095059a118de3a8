/*
 * Holds one shared static MethodTree reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class PluginServiceComponentEventArgs
    {
        internal static MethodTree nameID;
    }
}
