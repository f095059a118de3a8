/*
 * Keeps one shared StoreContext value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class ActionStackStreamSettings
{
  internal static StoreContext currentWrapper;
}
