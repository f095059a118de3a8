/*
 * Hard-casts an object to BitmapDictionary, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class MenuStream
    {
        internal static BitmapDictionary ReduceMethod(object keywordsList)
        {
            return (BitmapDictionary)keywordsList;
        }
    }
}
