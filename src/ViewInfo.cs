/*
 * Converts an object to SummaryWindow with as, giving null on any mismatch.
 */
using IxdaRex.WPF;

namespace IxdaRex;

internal sealed class ViewInfo
{
  internal static SummaryWindow ClearTextFile(object currentWrapper)
  {
    return currentWrapper as SummaryWindow;
  }
}
