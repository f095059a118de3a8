/*
 * Keeps one shared AggregateException in a static field, null until assigned.
 */
using System;

namespace IxdaRex;

internal sealed class DiskLayoutStreamSettings
{
  internal static AggregateException currentWrapper;
}
