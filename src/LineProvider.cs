/*
 * Returns the length of an ExceptionBundleMessageData array as nuint; an empty array gives 0 and a
 * null array throws NullReferenceException.
 */
using System;
using MagHubShared.Messaging.Messages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel.Common;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class LineProvider
    {
        internal static nuint ReduceMethod (ExceptionBundleMessageData[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
