/*
 * Returns the length of a SampleSetMessageData array, from the sentinel messages namespace, as
 * nuint; a null array throws NullReferenceException.
 */
using System;

namespace IxdaRex
{
    internal sealed class ResourceSite
    {
        internal static nuint ReduceMethod(MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
