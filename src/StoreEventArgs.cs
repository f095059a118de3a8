/*
 * Holds one static byte array, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class StoreEventArgs
    {
        internal static byte[] keywordsList;
    }
}
