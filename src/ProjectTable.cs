/*
 * Converts an object to ServerInvoker with as, and gives null on mismatch.
 */
namespace IxdaRex
{
    internal sealed class ProjectTable
    {
        internal static ServerInvoker ReduceMethod(object keywordsList)
        {
            return keywordsList as ServerInvoker;
        }
    }
}
