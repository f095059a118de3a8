/*
 * Holds one internal static ClientTable slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class VectorProvider
    {
        internal static ClientTable keywordsList;
    }
}
