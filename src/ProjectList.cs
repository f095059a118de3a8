/*
 * Converts an object to SelectionStack with as, and gives null on mismatch.
 */
namespace IxdaRex
{
    internal sealed class ProjectList
    {
        internal static SelectionStack ReduceMethod(object keywordsList)
        {
            return keywordsList as SelectionStack;
        }
    }
}
