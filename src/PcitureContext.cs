namespace IxdaRex
{
    internal sealed class PcitureContext
    {
        /// <summary>
        /// Compares ticks only, ignoring kind, so a local and a UTC time are not converted before
        /// comparing.
        /// </summary>
        internal static bool ReduceMethod(System.DateTime keywordsList, System.DateTime pathHandle)
        {
            return keywordsList > pathHandle;
        }
    }
}
