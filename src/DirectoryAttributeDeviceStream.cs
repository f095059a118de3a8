/*
 * Resets a TaskAwaiter over a SentinelConnectionHandshakeResponse by reference to its default,
 * which is bound to no task.
 */
using System.Runtime.CompilerServices;
using MagHubShared.Messaging.Messages.HubMessages;

namespace IxdaRex
{
	internal sealed class DirectoryAttributeDeviceStream
	{
		internal static void ReduceMethod(ref TaskAwaiter<SentinelConnectionHandshakeResponse> keywordsList)
		{
			keywordsList = default(TaskAwaiter<SentinelConnectionHandshakeResponse>);
		}
	}
}
