/*
 * Casts an object to Action<AdminSessionAppropriationMessage>, throwing InvalidCastException when
 * the delegate type differs.
 */
using MagHubShared.Messaging.Messages.HubMessages;
using System;

namespace IxdaRex
{
    internal sealed class CommandInfo
    {
        internal static Action<AdminSessionAppropriationMessage> ReduceMethod(object keywordsList)
        {
            return (Action<AdminSessionAppropriationMessage>)keywordsList;
        }
    }
}
