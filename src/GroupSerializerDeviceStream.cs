/*
 * Resets a caller's awaiter for an LndRequestAcceptedMessage task to its default value through the
 * ref parameter.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    sealed class GroupSerializerDeviceStream
    {
        internal static void ReduceMethod (ref TaskAwaiter<LndRequestAcceptedMessage> keywordsList)
        {
            keywordsList = default(TaskAwaiter<LndRequestAcceptedMessage>);
        }
    }
}
