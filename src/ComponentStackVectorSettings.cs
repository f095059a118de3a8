using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    sealed class ComponentStackVectorSettings
    {
        /// <summary>
        /// Allocates an array of null entries; a negative size throws.
        /// </summary>
        internal static ExceptionBundleMessageData[] SplitSymbol(int wrapperCount)
        {
            return new ExceptionBundleMessageData[wrapperCount];
        }
    }
}
