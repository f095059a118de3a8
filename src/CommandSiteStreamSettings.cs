/*
 * Keeps one shared HopRow value that every caller reads and writes.
 */
using IxdaRex.WPF;

namespace IxdaRex;

internal sealed class CommandSiteStreamSettings
{
  internal static HopRow currentWrapper;
}
