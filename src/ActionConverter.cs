/*
 * Casts an object to Action<ClientCollection>; a delegate of another type throws
 * InvalidCastException.
 */
using MagHubShared.Messaging.Messages.MagnetoMessages;
using System;

namespace IxdaRex
{
    internal sealed class ActionConverter
    {
        internal static Action<ClientCollection> ReduceMethod(object keywordsList)
        {
            return (Action<ClientCollection>)keywordsList;
        }
    }
}
