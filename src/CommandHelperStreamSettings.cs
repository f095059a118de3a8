/*
 * Keeps one shared DeviceService value that every caller reads and writes.
 */
namespace IxdaRex;

internal sealed class CommandHelperStreamSettings
{
  internal static DeviceService currentWrapper;
}
