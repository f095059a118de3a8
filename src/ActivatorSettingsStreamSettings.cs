/*
 * Keeps one shared string enumerator in a static field, null until assigned.
 */
using System.Collections.Generic;

namespace IxdaRex;

internal sealed class ActivatorSettingsStreamSettings
{
  internal static IEnumerator<string> currentWrapper;
}
