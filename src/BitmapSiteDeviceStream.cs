/*
 * Returns a DeviceSerializer.DataGridDeviceRow array's length as nuint; null throws.
 */
namespace IxdaRex
{
    internal sealed class BitmapSiteDeviceStream
    {
        internal static nuint ReduceMethod(DeviceSerializer.DataGridDeviceRow[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
