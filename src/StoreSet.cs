/*
 * Converts an object to object[] with as; array covariance lets string[] pass too, but int[] gives
 * null.
 */
namespace IxdaRex
{
    internal sealed class StoreSet
    {
        internal static object[] ReduceMethod(object keywordsList)
        {
            return keywordsList as object[];
        }
    }
}
