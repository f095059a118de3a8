/*
 * Returns the runtime type handle of ulong, fixed at compile time.
 */
using System;

namespace IxdaRex;

internal sealed class ToolboxSettings
{
  internal static RuntimeTypeHandle ClearTextFile()
  {
    return typeof(ulong).TypeHandle;
  }
}
