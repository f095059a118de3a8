/*
 * Keeps one shared Exception enumerator in a static field, null until assigned.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex;

internal sealed class ContextProviderStreamSettings
{
  internal static IEnumerator<Exception> currentWrapper;
}
