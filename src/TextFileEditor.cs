/*
 * Returns the runtime type handle of object[], fixed at compile time.
 */
using System;

namespace IxdaRex;

internal sealed class TextFileEditor
{
  internal static RuntimeTypeHandle ClearTextFile()
  {
    return typeof(object[]).TypeHandle;
  }
}
