/*
 * Resets the caller's TaskAwaiter<object> in place through ref by assigning its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex;

internal sealed class StubAttributeStreamSettings
{
  internal static void ClearTextFile(ref TaskAwaiter<object> currentWrapper)
  {
    currentWrapper = default(TaskAwaiter<object>);
  }
}
