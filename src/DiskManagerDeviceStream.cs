/*
 * Allocates a RouteMessageData array of the given length, with all elements left at their default.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
	internal sealed class DiskManagerDeviceStream
	{
		internal static RouteMessageData[] ReduceMethod(int keywordsList)
		{
			return new RouteMessageData[keywordsList];
		}
	}
}
