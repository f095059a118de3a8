/*
 * Holds one shared static TextFileScope reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class ProcessListComponentEventArgs
    {
        internal static TextFileScope nameID;
    }
}
