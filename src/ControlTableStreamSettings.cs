/*
 * Keeps one shared ProjectInfo value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class ControlTableStreamSettings
{
  internal static ProjectInfo currentWrapper;
}
