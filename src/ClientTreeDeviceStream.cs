/*
 * Allocates an ImageType array of the given length; negative lengths throw.
 */
namespace IxdaRex
{
    internal sealed class ClientTreeDeviceStream
    {
        internal static ImageType[] ReduceMethod(int keywordsList)
        {
            return new ImageType[keywordsList];
        }
    }
}
