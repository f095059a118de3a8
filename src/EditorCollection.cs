/*
 * Keeps one shared PacketGenInfo value that every caller reads and writes.
 */
using Seldevel.PacketGenerator;

namespace IxdaRex;

internal sealed class EditorCollection
{
  internal static PacketGenInfo currentWrapper;
}
