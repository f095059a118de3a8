/*
 * Converts an object to ComponentResolver with as, giving null on any mismatch.
 */
namespace IxdaRex;

internal sealed class ToolbarOptions
{
  internal static ComponentResolver ClearTextFile(object currentWrapper)
  {
    return currentWrapper as ComponentResolver;
  }
}
