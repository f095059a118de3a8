/*
 * Allocates a zero-filled int array of the given length; negative lengths throw.
 */
namespace IxdaRex
{
    internal sealed class AssemblyConverter
    {
        internal static int[] ReduceMethod(int keywordsList)
        {
            return new int[keywordsList];
        }
    }
}
