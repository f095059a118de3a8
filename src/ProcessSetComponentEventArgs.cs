/*
 * Holds one shared static CommandContext reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class ProcessSetComponentEventArgs
    {
        internal static CommandContext nameID;
    }
}
