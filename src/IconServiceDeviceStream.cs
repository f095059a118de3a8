/*
 * Returns the length of a MethodInfo array as nuint, e.g. an empty array gives 0; a null array
 * throws.
 */
using System;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel;

namespace IxdaRex
{
    sealed class IconServiceDeviceStream
    {
        internal static nuint ReduceMethod (System.Reflection.MethodInfo[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
