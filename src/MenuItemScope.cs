/*
 * Narrows a BigInteger to int, throwing OverflowException outside the int range.
 */
namespace IxdaRex
{
    sealed class MenuItemScope
    {
        internal static int ReduceMethod (System.Numerics.BigInteger keywordsList)
        {
            return (int)keywordsList;
        }
    }
}
