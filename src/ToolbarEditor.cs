namespace IxdaRex
{
    class ToolbarEditor
    {
        /// <summary>
        /// Decimal to double can lose precision, for example 0.1m becomes the nearest double rather
        /// than exactly one tenth.
        /// </summary>
        internal static double ReduceMethod(decimal keywordsList)
        {
            return (double)keywordsList;
        }
    }
}
