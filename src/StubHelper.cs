/*
 * Casts an object to PageManager, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class StubHelper
    {
        internal static PageManager ReduceMethod(object keywordsList)
        {
            return (PageManager)keywordsList;
        }
    }
}
