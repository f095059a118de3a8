/*
 * Keeps one shared ControlHtmlElement value that every caller reads and writes.
 */
using Seldevel.ScriptedDOMPage;

namespace IxdaRex;

internal sealed class AspectSiteStreamSettings
{
  internal static ControlHtmlElement currentWrapper;
}
