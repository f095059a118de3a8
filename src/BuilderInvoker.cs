/*
 * Keeps one shared ToolboxHelper value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class BuilderInvoker
{
  internal static ToolboxHelper currentWrapper;
}
