/*
 * Resets a nullable AssemblyList held by the caller to null, which clears HasValue.
 */
namespace IxdaRex
{
    internal sealed class PageCollection
    {
        internal static void ReduceMethod(ref System.Nullable<PathContext.AssemblyList> keywordsList)
        {
            keywordsList = default(System.Nullable<PathContext.AssemblyList>);
        }
    }
}
