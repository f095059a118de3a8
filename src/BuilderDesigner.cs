/*
 * Casts an object to BookmarkFactory with as, yielding null otherwise.
 */
namespace IxdaRex
{
    internal sealed class BuilderDesigner
    {
        internal static BookmarkFactory ReduceMethod(object keywordsList)
        {
            return keywordsList as BookmarkFactory;
        }
    }
}
