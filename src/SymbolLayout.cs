/*
 * Casts an object to EventHandler<ToolboxHelper>; null passes through, and another type throws.
 */
using System;

namespace IxdaRex;

internal sealed class SymbolLayout
{
  internal static EventHandler<ToolboxHelper> ClearTextFile(object currentWrapper)
  {
    return (EventHandler<ToolboxHelper>)currentWrapper;
  }
}
