namespace IxdaRex
{
    internal sealed class PaneInvoker
    {
        /// <summary>
        /// Resets to DateTime.MinValue with an unspecified kind.
        /// </summary>
        internal static void ReduceMethod(ref System.DateTime keywordsList)
        {
            keywordsList = default(System.DateTime);
        }
    }
}
