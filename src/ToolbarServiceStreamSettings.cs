/*
 * Returns the runtime type handle of SerializableSetting, fixed at compile time.
 */
using System;
using Seldevel.Common;

namespace IxdaRex;

internal sealed class ToolbarServiceStreamSettings
{
  internal static RuntimeTypeHandle ClearTextFile()
  {
    return typeof(SerializableSetting).TypeHandle;
  }
}
