/*
 * Returns a StackTrace array's length as nuint, so two traces give 2.
 */
using System.Diagnostics;

namespace IxdaRex;

internal sealed class WindowCollection
{
  internal static nuint ClearTextFile(StackTrace[] currentWrapper)
  {
    return (nuint)currentWrapper.Length;
  }
}
