/*
 * Allocates a GroupContext array of the given length; a negative length throws OverflowException.
 */
namespace IxdaRex
{
	internal sealed class DeviceSettingsDeviceStream
	{
		internal static GroupContext[] ReduceMethod(int keywordsList)
		{
			return new GroupContext[keywordsList];
		}
	}
}
