/*
 * Keeps one shared read-only collection of GroupManager, null until assigned.
 */
using System.Collections.ObjectModel;

namespace IxdaRex;

internal sealed class DockingPaneEditorStreamSettings
{
  internal static ReadOnlyCollection<GroupManager> currentWrapper;
}
