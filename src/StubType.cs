using System;

namespace IxdaRex;

internal sealed class StubType
{
  /// <summary>
  /// Gives the runtime handle of TimeSpan.
  /// </summary>
  internal static RuntimeTypeHandle ClearTextFile()
  {
    return typeof(TimeSpan).TypeHandle;
  }
}
