/*
 * Keeps one shared ViewLayout value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class EditorHelper
{
  internal static ViewLayout currentWrapper;
}
