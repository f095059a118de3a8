namespace IxdaRex
{
    sealed class ConfigInfoVectorSettings
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static PageToken<ConnectionInvoker> SplitSymbol(object wrapperCount)
        {
            return (PageToken<ConnectionInvoker>)wrapperCount;
        }
    }
}
