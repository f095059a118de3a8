namespace IxdaRex
{
    sealed class ConnectionProvider
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static AspectStream SplitSymbol(object wrapperCount)
        {
            return (AspectStream)wrapperCount;
        }
    }
}
