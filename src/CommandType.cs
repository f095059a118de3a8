namespace IxdaRex
{
    sealed class CommandType
    {
        /// <summary>
        /// Throws InvalidCastException if the object is of another type.
        /// </summary>
        internal static TextFileOptions SplitSymbol(object wrapperCount)
        {
            return (TextFileOptions)wrapperCount;
        }
    }

}
