namespace IxdaRex
{
    sealed class AssemblyDesignerVectorSettings
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static OutlineService SplitSymbol(object wrapperCount)
        {
            return (OutlineService)wrapperCount;
        }
    }

}
