/*
 * Allocates a PageAttribute array of the given length, with every element at its default.
 */
namespace IxdaRex
{
    internal sealed class ProcessLoader
    {
        internal static PageAttribute[] ReduceMethod(int keywordsList)
        {
            return new PageAttribute[keywordsList];
        }
    }
}
