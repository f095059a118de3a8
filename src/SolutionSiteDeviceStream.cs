/*
 * Returns the length of a SentinelSessionSyncState array, from MagHubShared.SessionSyncState, as
 * nuint; a null array throws NullReferenceException.
 */
using System;
using MagHubShared.SessionSyncState;

namespace IxdaRex
{
    internal sealed class SolutionSiteDeviceStream
    {
        internal static nuint ReduceMethod(SentinelSessionSyncState[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
