/*
 * Converts an object to ActionSettings with as, giving null on any mismatch.
 */
namespace IxdaRex;

internal sealed class StreamDesigner
{
  internal static ActionSettings ClearTextFile(object currentWrapper)
  {
    return currentWrapper as ActionSettings;
  }
}
