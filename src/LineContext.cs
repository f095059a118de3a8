/*
 * Returns the runtime type handle of CommentMessageData, taken from the Type that typeof yields.
 */
using System;

namespace IxdaRex
{
    sealed class LineContext
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData).TypeHandle;
        }
    }
}
