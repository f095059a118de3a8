/*
 * Resets the caller's TaskAwaiter<CollectorStatus> in place through ref by assigning its default
 * value, so the variable no longer refers to its task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex;

internal sealed class StreamTableStreamSettings
{
  internal static void ClearTextFile(ref TaskAwaiter<CollectorStatus> currentWrapper)
  {
    currentWrapper = default(TaskAwaiter<CollectorStatus>);
  }
}
