/*
 * Returns the object as a DeviceService, or null for other types.
 */
namespace IxdaRex
{
	internal sealed class DeviceInfo
	{
		internal static DeviceService ReduceMethod(object keywordsList)
		{
			return keywordsList as DeviceService;
		}
	}
}
