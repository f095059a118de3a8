/*
 * Casts an object to byte[], throwing InvalidCastException for other types.
 */
namespace IxdaRex
{
    internal sealed class ActivityQueue
    {
        internal static byte[] ReduceMethod(object keywordsList)
        {
            return (byte[])keywordsList;
        }
    }
}
