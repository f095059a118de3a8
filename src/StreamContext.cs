/*
 * Converts an object to ObjectDisposedException with as, giving null on any mismatch.
 */
using System;

namespace IxdaRex;

internal sealed class StreamContext
{
  internal static ObjectDisposedException ClearTextFile(object currentWrapper)
  {
    return currentWrapper as ObjectDisposedException;
  }
}
