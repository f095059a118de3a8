/*
 * Allocates a uint array of the given length, with every element zero.
 */
namespace IxdaRex
{
    internal sealed class ConnectionResolver
    {
        internal static uint[] ClearTextFile(int currentWrapper) => new uint[currentWrapper];
    }
}
