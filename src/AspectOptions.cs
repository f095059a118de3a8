/*
 * Casts an object to the ClientMessageReceivedHandler delegate type, throwing InvalidCastException
 * on mismatch.
 */
using Remoting;

namespace IxdaRex
{
    internal sealed class AspectOptions
    {
        internal static ClientMessageReceivedHandler ReduceMethod(object keywordsList)
        {
            return (ClientMessageReceivedHandler)keywordsList;
        }
    }
}
