/*
 * Casts an object to ActionScope, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class ProcessTree
    {
        internal static ActionScope ReduceMethod(object keywordsList)
        {
            return (ActionScope)keywordsList;
        }
    }
}
