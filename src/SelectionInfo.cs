/*
 * Casts an object to an Action that takes a SentinelDeletedMessage from the hub messages
 * namespace; a null input returns null, and other delegate types throw.
 */
using System;
using MagHubShared.Messaging.Messages.HubMessages;

namespace IxdaRex
{
    internal sealed class SelectionInfo
    {
        internal static Action<SentinelDeletedMessage> ReduceMethod(object keywordsList)
        {
            return (Action<SentinelDeletedMessage>)keywordsList;
        }
    }
}
