/*
 * Keeps one shared Json.NET JObject in a static field, null until assigned.
 */
using Newtonsoft.Json.Linq;

namespace IxdaRex;

internal sealed class DockingPaneTreeStreamSettings
{
  internal static JObject currentWrapper;
}
