/*
 * Casts an object to BuilderDictionary, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class SolutionService
    {
        internal static BuilderDictionary ReduceMethod(object keywordsList)
        {
            return (BuilderDictionary)keywordsList;
        }
    }
}
