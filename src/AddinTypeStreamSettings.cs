/*
 * Keeps one shared ClientSentinelInfo value that every caller reads and writes.
 */
using Seldevel.Controller;

namespace IxdaRex;

internal sealed class AddinTypeStreamSettings
{
  internal static ClientSentinelInfo currentWrapper;
}
