/*
 * Resets a caller's List enumerator over SampleSetMessageData to its default value through the ref
 * parameter, so the caller's own variable changes, not a copy.
 */
using System.CodeDom;
using System.Collections.Generic;

namespace IxdaRex
{
    sealed class EmulatorStackDeviceStream
    {
        internal static void ReduceMethod (ref List<MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData>.Enumerator keywordsList)
        {
            keywordsList = default(List<MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData>.Enumerator);
        }
    }
}
