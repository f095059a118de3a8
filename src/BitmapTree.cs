namespace IxdaRex
{
    sealed class BitmapTree
    {
        /// <summary>
        /// Sets the caller's nullable int to null.
        /// </summary>
        internal static void SplitSymbol(ref int? wrapperCount)
        {
            wrapperCount = default(int?);
        }
    }

}
