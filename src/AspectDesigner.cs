/*
 * Keeps one shared Exception-to-string function in a static field, null until assigned.
 */
using System;

namespace IxdaRex;

internal sealed class AspectDesigner
{
  internal static Func<Exception, string> currentWrapper;
}
