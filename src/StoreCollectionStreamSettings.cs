/*
 * Resets the caller's TaskAwaiter<TimeSpan> in place through ref, so the variable holds its
 * default value again.
 */
using System;
using System.Runtime.CompilerServices;

namespace IxdaRex;

internal sealed class StoreCollectionStreamSettings
{
  internal static void ClearTextFile(ref TaskAwaiter<TimeSpan> currentWrapper)
  {
    currentWrapper = default(TaskAwaiter<TimeSpan>);
  }
}
