/*
 * Returns the runtime type handle of PageInfo, fixed at compile time.
 */
using System;

namespace IxdaRex;

internal sealed class VectorOptionsStreamSettings
{
  internal static RuntimeTypeHandle ClearTextFile()
  {
    return typeof(PageInfo).TypeHandle;
  }
}
