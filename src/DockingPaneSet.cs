/*
 * Keeps one shared XmlLanguage in a static field, null until assigned.
 */
using System.Windows.Markup;

namespace IxdaRex;

internal sealed class DockingPaneSet
{
  internal static XmlLanguage currentWrapper;
}
