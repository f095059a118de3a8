/*
 * Keeps one shared MetaSettings value that every caller reads and writes.
 */
using MetaUI;

namespace IxdaRex;

internal sealed class CommandCollection
{
  internal static MetaSettings currentWrapper;
}
