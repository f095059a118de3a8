/*
 * Keeps one shared PacketInformation array in a static field, null until assigned.
 */
using Seldevel.PacketGenerator;

namespace IxdaRex;

internal sealed class BookmarkTreeStreamSettings
{
  internal static PacketInformation[] currentWrapper;
}
