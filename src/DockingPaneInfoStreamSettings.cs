/*
 * Keeps one shared WPF MenuItem in a static field, null until assigned.
 */
using System.Windows.Controls;

namespace IxdaRex;

internal sealed class DockingPaneInfoStreamSettings
{
  internal static MenuItem currentWrapper;
}
