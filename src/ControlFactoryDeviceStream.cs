/*
 * Allocates a SampleSetMessageData array of the given length, with every element left at its
 * default.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
	internal sealed class ControlFactoryDeviceStream
	{
		internal static SampleSetMessageData[] ReduceMethod(int keywordsList)
		{
			return new SampleSetMessageData[keywordsList];
		}
	}
}
