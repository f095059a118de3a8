/*
 * Hard-casts an object to a handler taking a PathScope.
 */
namespace IxdaRex
{
    internal sealed class NetworkLayout
    {
        internal static System.Action<PathScope> ReduceMethod(object keywordsList)
        {
            return (System.Action<PathScope>)keywordsList;
        }
    }
}
