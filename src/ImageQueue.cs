/*
 * Reports whether two MethodInfo references denote the same method, using the == operator that
 * MethodInfo defines; two nulls count as equal.
 */
using System.Reflection;
using MagHubShared.Messaging;
using Remoting;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel.Alerts;

namespace IxdaRex
{
    sealed class ImageQueue
    {
        internal static bool ReduceMethod (MethodInfo keywordsList, MethodInfo pathHandle)
        {
            return keywordsList == pathHandle;
        }
    }
}
