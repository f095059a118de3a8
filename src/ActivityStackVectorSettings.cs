using Seldevel.Licensing;

namespace IxdaRex
{
    sealed class ActivityStackVectorSettings
    {
        /// <summary>
        /// Returns null when the object is not a License, rather than throwing.
        /// </summary>
        internal static License SplitSymbol(object SplitSymbolect)
        {
            return SplitSymbolect as License;
        }
    }
}
