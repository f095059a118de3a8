/*
 * Casts an object to RadioControlHtmlElement, so a mismatched type throws InvalidCastException.
 */
using Seldevel.ScriptedDOMPage;

namespace IxdaRex;

internal sealed class TemplateInvokerStreamSettings
{
  internal static RadioControlHtmlElement ClearTextFile(object currentWrapper)
  {
    return (RadioControlHtmlElement)currentWrapper;
  }
}
