/*
 * Keeps one shared SymbolHelper enumerator in a static field, null until assigned.
 */
using System.Collections.Generic;

namespace IxdaRex;

internal sealed class ConditionLoaderStreamSettings
{
  internal static IEnumerator<SymbolHelper> currentWrapper;
}
