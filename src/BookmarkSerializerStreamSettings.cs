/*
 * Keeps one shared ActionScope value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class BookmarkSerializerStreamSettings
{
  internal static ActionScope currentWrapper;
}
