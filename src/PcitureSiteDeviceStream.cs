namespace IxdaRex
{
    internal sealed class PcitureSiteDeviceStream
    {
        internal static ResourceOptions ReduceMethod(object keywordsList)
        {
            // Soft cast; returns null for other objects.
            return keywordsList as ResourceOptions;
        }
    }
}
