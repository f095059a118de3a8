/*
 * Holds one assembly-wide static DeviceDesigner slot, which starts at its type's default value.
 */
namespace IxdaRex
{
    internal sealed class WindowService
    {
        internal static DeviceDesigner keywordsList;
    }
}
