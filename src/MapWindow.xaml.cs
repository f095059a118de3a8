/*
 * Casts an object to a handler that takes a BuilderStream, throwing on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class MenuQueue
    {
        internal static System.Action<BuilderStream> ReduceMethod(object keywordsList)
        {
            return (System.Action<BuilderStream>)keywordsList;
        }
    }
}
