/*
 * Resets a TaskAwaiter<SentinelInfoWithSessionCounts> passed by reference to its default, which is
 * bound to no task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
	internal sealed class DockingPaneQueueDeviceStream
	{
		internal static void ReduceMethod(ref TaskAwaiter<SentinelInfoWithSessionCounts> keywordsList)
		{
			keywordsList = default(TaskAwaiter<SentinelInfoWithSessionCounts>);
		}
	}
}
