/*
 * Views an object as an array of RouteMessageData, giving null when it is null or of another type.
 */
using System.Windows;
using Remoting;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    sealed class FormInvoker
    {
        internal static RouteMessageData[] ReduceMethod (object keywordsList)
        {
            return keywordsList as RouteMessageData[];
        }
    }
}
