/*
 * Keeps one shared ConnectionCollection value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class ActivityProviderStreamSettings
{
  internal static ConnectionCollection currentWrapper;
}
