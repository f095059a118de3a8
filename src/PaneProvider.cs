/*
 * Hard-casts an object to a ClientChangedHandler delegate, throwing on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class PaneProvider
    {
        internal static Remoting.ClientChangedHandler ReduceMethod(object keywordsList)
        {
            return (Remoting.ClientChangedHandler)keywordsList;
        }
    }
}
