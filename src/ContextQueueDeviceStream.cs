/*
 * Casts an object to ServerProvider, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class ContextQueueDeviceStream
	{
		internal static ServerProvider ReduceMethod(object keywordsList)
		{
			return (ServerProvider)keywordsList;
		}
	}
}
