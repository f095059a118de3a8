/*
 * Converts an object to ServerToken with as, and gives null on mismatch.
 */
namespace IxdaRex
{
    internal sealed class SolutionInvoker
    {
        internal static ServerToken ReduceMethod(object keywordsList)
        {
            return keywordsList as ServerToken;
        }
    }
}
