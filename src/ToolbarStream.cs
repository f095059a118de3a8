/*
 * Casts an object to Delegate; null passes through, and a non-delegate throws.
 */
using System;

namespace IxdaRex;

internal sealed class ToolbarStream
{
  internal static Delegate ClearTextFile(object currentWrapper)
  {
    return (Delegate)currentWrapper;
  }
}
