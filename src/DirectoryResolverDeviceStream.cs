/*
 * Resets a TaskAwaiter<CollectorStatus> passed by reference to its default, which is bound to no
 * task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
	internal sealed class DirectoryResolverDeviceStream
	{
		internal static void ReduceMethod(ref TaskAwaiter<CollectorStatus> keywordsList)
		{
			keywordsList = default(TaskAwaiter<CollectorStatus>);
		}
	}
}
