/*
 * Casts an object to Action<LndStopMessage>, throwing InvalidCastException for other delegate
 * types.
 */
using MagHubShared.Messaging.Messages.MagnetoMessages;
using System;

namespace IxdaRex
{
    internal sealed class ActivatorConverter
    {
        internal static Action<LndStopMessage> ReduceMethod(object keywordsList)
        {
            return (Action<LndStopMessage>)keywordsList;
        }
    }
}
