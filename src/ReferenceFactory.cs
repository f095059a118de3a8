/*
 * Returns the decimal plus one, and throws OverflowException when the input is decimal.MaxValue.
 */
namespace IxdaRex
{
    internal sealed class ReferenceFactory
    {
        internal static decimal ReduceMethod(decimal keywordsList)
        {
            return ++keywordsList;
        }
    }
}
