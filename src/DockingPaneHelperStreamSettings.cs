/*
 * Keeps one shared BuilderOptions value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class DockingPaneHelperStreamSettings
{
  internal static BuilderOptions currentWrapper;
}
