/*
 * Holds one assembly-wide static DeviceSerializer slot, which starts at its type's default value.
 */
namespace IxdaRex
{
    internal sealed class XmlFileEditorDeviceStream
    {
        internal static DeviceSerializer keywordsList;
    }
}
