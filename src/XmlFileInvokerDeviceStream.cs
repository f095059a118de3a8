/*
 * Holds one static NGraphics IImage, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class XmlFileInvokerDeviceStream
    {
        internal static NGraphics.IImage keywordsList;
    }
}
