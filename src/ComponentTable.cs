/*
 * Allocates a zero-filled short array of the given length; negative lengths throw.
 */
namespace IxdaRex
{
    internal sealed class ComponentTable
    {
        internal static short[] ReduceMethod(int keywordsList)
        {
            return new short[keywordsList];
        }
    }
}
