/*
 * Resets the caller's TaskAwaiter<SentinelInfoWithSessionCounts> in place through ref by
 * overwriting it with its default value.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex;

internal sealed class ServerResolverStreamSettings
{
  internal static void ClearTextFile(ref TaskAwaiter<SentinelInfoWithSessionCounts> currentWrapper)
  {
    currentWrapper = default(TaskAwaiter<SentinelInfoWithSessionCounts>);
  }
}
