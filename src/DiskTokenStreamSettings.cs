/*
 * Keeps one shared SentinelInfoWithSessionCounts value that every caller reads and writes.
 */
using Seldevel.Controller;

namespace IxdaRex;

internal sealed class DiskTokenStreamSettings
{
  internal static SentinelInfoWithSessionCounts currentWrapper;
}
