/*
 * Casts an object to Action<LndRequestMessage>, throwing InvalidCastException for other delegate
 * types.
 */
using MagHubShared.Messaging.Messages.MagnetoMessages;
using System;

namespace IxdaRex
{
    internal sealed class ActionTree
    {
        internal static Action<LndRequestMessage> ReduceMethod(object keywordsList)
        {
            return (Action<LndRequestMessage>)keywordsList;
        }
    }
}
