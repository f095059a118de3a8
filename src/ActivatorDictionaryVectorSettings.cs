using ActiproSoftware.Text;

namespace IxdaRex
{
    sealed class ActivatorDictionaryVectorSettings
    {
        /// <summary>
        /// Relies on an explicit conversion from TextSnapshotRange to TextRange.
        /// </summary>
        internal static TextRange SplitSymbol(TextSnapshotRange wrapperCount)
        {
            return (TextRange)wrapperCount;
        }
    }

}
