/*
 * Keeps one shared SelectionStack value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class ActivatorTokenStreamSettings
{
  internal static SelectionStack currentWrapper;
}
