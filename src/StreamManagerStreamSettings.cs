/*
 * Returns the runtime type handle of ScriptEditor.CustomCommands, fixed at compile time.
 */
using System;

namespace IxdaRex;

internal sealed class StreamManagerStreamSettings
{
  internal static RuntimeTypeHandle ClearTextFile()
  {
    return typeof(ScriptEditor.CustomCommands).TypeHandle;
  }
}
