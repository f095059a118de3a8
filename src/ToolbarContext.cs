/*
 * Casts an object to an Action taking ControlHtmlElement and ControlElementSize; null passes
 * through, and another type throws.
 */
using System;
using Seldevel.ScriptedDOMPage;

namespace IxdaRex;

internal sealed class ToolbarContext
{
  internal static Action<ControlHtmlElement, ControlElementSize> ClearTextFile(object currentWrapper)
  {
    return (Action<ControlHtmlElement, ControlElementSize>)currentWrapper;
  }
}
