using Remoting;

namespace IxdaRex
{
    sealed class ConnectionAttribute
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static Message SplitSymbol(object wrapperCount)
        {
            return (Message)wrapperCount;
        }
    }
}
