namespace IxdaRex
{
    sealed class AssistantVectorSettings
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type; null passes through.
        /// </summary>
        internal static AssemblyStream SplitSymbol(object wrapperCount)
        {
            return (AssemblyStream)wrapperCount;
        }
    }

}
