namespace IxdaRex
{
    internal sealed class ImageConverter
    {
        /// <summary>
        /// Writes a trace line for debugging.
        /// </summary>
        internal static void ReduceMethod(string keywordsList)
        {
            System.Diagnostics.Debug.WriteLine(keywordsList);
        }
    }
}
