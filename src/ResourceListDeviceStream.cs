/*
 * Holds one static enumerator over BatchUpdateMessage items; MoveNext must run before Current is
 * read.
 */
using System.Collections.Generic;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class ResourceListDeviceStream
    {
        internal static IEnumerator<BatchUpdateMessage> keywordsList;
    }
}
