/*
 * Resets the caller's OutlineHelper variable to its default value.
 */
namespace IxdaRex
{
    internal sealed class OutlineList
    {
        internal static void ReduceMethod(ref OutlineHelper keywordsList)
        {
            keywordsList = default(OutlineHelper);
        }
    }
}
