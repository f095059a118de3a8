using System.Collections.Generic;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    sealed class CommandVectorSettings
    {
        /// <summary>
        /// Resets the caller's List enumerator to its default value, which is detached from any
        /// list.
        /// </summary>
        internal static void SplitSymbol(ref List<SampleSetMessageData>.Enumerator wrapperCount)
        {
            wrapperCount = default(List<SampleSetMessageData>.Enumerator);
        }
    }

}
