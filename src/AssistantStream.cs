/*
 * Keeps one shared IRouteHostStat in a static field, null until assigned.
 */
using Seldevel.Model;

namespace IxdaRex;

internal sealed class AssistantStream
{
  internal static IRouteHostStat currentWrapper;
}
