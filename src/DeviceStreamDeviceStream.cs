/*
 * Casts an object to ControlCollection, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class DeviceStreamDeviceStream
	{
		internal static ControlCollection ReduceMethod(object keywordsList)
		{
			return (ControlCollection)keywordsList;
		}
	}
}
