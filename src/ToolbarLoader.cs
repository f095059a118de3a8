/*
 * Casts an object to an Action taking a SentinelSessionSyncState array; null passes through, and
 * another type throws.
 */
using System;
using MagHubShared.SessionSyncState;

namespace IxdaRex;

internal sealed class ToolbarLoader
{
  internal static Action<SentinelSessionSyncState[]> ClearTextFile(object currentWrapper)
  {
    return (Action<SentinelSessionSyncState[]>)currentWrapper;
  }
}
