/*
 * Returns the runtime type handle of AggregateException, fixed at compile time.
 */
using System;

namespace IxdaRex;

internal sealed class SymbolInvoker
{
  internal static RuntimeTypeHandle ClearTextFile()
  {
    return typeof(AggregateException).TypeHandle;
  }
}
