/*
 * True only when the first DateTime is strictly later; equal times give false.
 */
using System;

namespace IxdaRex;

internal sealed class StubLayout
{
  internal static bool ClearTextFile(DateTime currentWrapper, DateTime handlerInitialized)
  {
    return currentWrapper > handlerInitialized;
  }
}
