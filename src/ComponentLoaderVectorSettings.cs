namespace IxdaRex
{
    sealed class ComponentLoaderVectorSettings
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static FileProvider SplitSymbol(object wrapperCount)
        {
            return (FileProvider)wrapperCount;
        }
    }

}
