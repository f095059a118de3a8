/*
 * Resets a caller's awaiter for a task producing a CreateNewSessionResultMessage to its default
 * value; because the parameter is passed by reference, the caller's own variable is overwritten
 * rather than a copy.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel.Common;
using Seldevel.Persistence;

namespace IxdaRex
{
    sealed class GroupEventArgsDeviceStream
    {
        internal static void ReduceMethod (ref System.Runtime.CompilerServices.TaskAwaiter<MagHubShared.Messaging.Messages.SentinelMessages.CreateNewSessionResultMessage> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<MagHubShared.Messaging.Messages.SentinelMessages.CreateNewSessionResultMessage>);
        }
    }
}
