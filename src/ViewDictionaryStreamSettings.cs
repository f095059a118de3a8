/*
 * Resets the caller's byte ArraySegment through ref to default, with no array and zero offset and
 * count.
 */
using System;

namespace IxdaRex;

internal sealed class ViewDictionaryStreamSettings
{
  internal static void ClearTextFile(ref ArraySegment<byte> currentWrapper)
  {
    currentWrapper = default(ArraySegment<byte>);
  }
}
