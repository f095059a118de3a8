/*
 * Compares two strings ordinally and case-sensitively; two nulls count as equal.
 */
namespace IxdaRex
{
    internal sealed class AspectTable
    {
        internal static bool ReduceMethod(string keywordsList, string pathHandle)
        {
            return keywordsList == pathHandle;
        }
    }
}
