namespace IxdaRex
{
    sealed class CommandDesigner
    {
        /// <summary>
        /// Returns null when the object is not a FunctionContext, rather than throwing.
        /// </summary>
        internal static FunctionContext SplitSymbol(object wrapperCount)
        {
            return wrapperCount as FunctionContext;
        }
    }

}
