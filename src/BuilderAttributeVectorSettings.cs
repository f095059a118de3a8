namespace IxdaRex
{
    sealed class BuilderAttributeVectorSettings
    {
        /// <summary>
        /// Allocates an array of null entries; a negative size throws.
        /// </summary>
        internal static FileCollection[] SplitSymbol(int wrapperCount) => new FileCollection[wrapperCount];
    }

}
