/*
 * Hard-casts an object to ConnectionTree, throwing on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class PackageQueue
    {
        internal static ConnectionTree ReduceMethod(object keywordsList)
        {
            return (ConnectionTree)keywordsList;
        }
    }
}
