/*
 * Keeps one shared ToolboxHelper enumerator in a static field, null until assigned.
 */
using System.Collections.Generic;

namespace IxdaRex;

internal sealed class ConfigSetStreamSettings
{
  internal static IEnumerator<ToolboxHelper> currentWrapper;
}
