/*
 * Holds one assembly-wide static WpfScreenshot slot, which starts at its type's default value.
 */
namespace IxdaRex
{
    internal sealed class PackageDesignerDeviceStream
    {
        internal static WPF.WpfScreenshot keywordsList;
    }
}
