namespace IxdaRex
{
    sealed class ActivityFactoryVectorSettings
    {
        /// <summary>
        /// Allocates an array of null entries; a negative size throws.
        /// </summary>
        internal static RegistryStack[] SplitSymbol(int wrapperCount)
        {
            return new RegistryStack[wrapperCount];
        }
    }

}
