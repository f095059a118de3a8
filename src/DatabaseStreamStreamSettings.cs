/*
 * Keeps one shared TreeNodeSettings value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class DatabaseStreamStreamSettings
{
  internal static TreeNodeSettings currentWrapper;
}
