/*
 * Resets the caller's TaskAwaiter<string[]> in place through ref by assigning its default value.
 */
using System.Runtime.CompilerServices;

namespace IxdaRex;

internal sealed class SolutionSiteStreamSettings
{
  internal static void ClearTextFile(ref TaskAwaiter<string[]> currentWrapper)
  {
    currentWrapper = default(TaskAwaiter<string[]>);
  }
}
