/*
 * Casts an object to Action<SentinelSessionSyncState[]>, throwing InvalidCastException for other
 * types.
 */
using MagHubShared.SessionSyncState;
using System;

namespace IxdaRex
{
    internal sealed class ActivatorDesigner
    {
        internal static Action<SentinelSessionSyncState[]> ReduceMethod(object keywordsList)
        {
            return (Action<SentinelSessionSyncState[]>)keywordsList;
        }
    }
}
