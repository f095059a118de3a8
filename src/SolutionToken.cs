/*
 * Casts an object to AspectType, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class SolutionToken
    {
        internal static AspectType ReduceMethod(object keywordsList)
        {
            return (AspectType)keywordsList;
        }
    }
}
