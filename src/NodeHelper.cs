/*
 * Hard-casts an object to SolutionOptions, throwing on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class NodeHelper
    {
        internal static SolutionOptions ReduceMethod(object keywordsList)
        {
            return (SolutionOptions)keywordsList;
        }
    }
}
