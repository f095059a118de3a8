/*
 * Converts an object to ToolboxToken with as, giving null on any mismatch.
 */
namespace IxdaRex;

internal sealed class ServerStream
{
  internal static ToolboxToken ClearTextFile(object currentWrapper)
  {
    return currentWrapper as ToolboxToken;
  }
}
