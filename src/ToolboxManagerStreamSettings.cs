/*
 * Casts an object to DeviceService and throws InvalidCastException on a mismatched type.
 */
namespace IxdaRex;

internal sealed class ToolboxManagerStreamSettings
{
  internal static DeviceService ClearTextFile(object currentWrapper)
  {
    return (DeviceService)currentWrapper;
  }
}
