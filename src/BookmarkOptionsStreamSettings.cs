/*
 * Keeps one shared ServerConverter value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class BookmarkOptionsStreamSettings
{
  internal static ServerConverter currentWrapper;
}
