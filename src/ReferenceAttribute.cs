/*
 * Casts an object to BookmarkFactory, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class ReferenceAttribute
    {
        internal static BookmarkFactory ReduceMethod(object keywordsList)
        {
            return (BookmarkFactory)keywordsList;
        }
    }
}
