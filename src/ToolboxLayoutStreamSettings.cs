/*
 * Converts an object to AddinStream with as, giving null on any mismatch.
 */
namespace IxdaRex;

internal sealed class ToolboxLayoutStreamSettings
{
  internal static AddinStream ClearTextFile(object currentWrapper)
  {
    return currentWrapper as AddinStream;
  }
}
