/*
 * Keeps one shared StoreSerializer value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class CommandScopeStreamSettings
{
  internal static StoreSerializer currentWrapper;
}
