/*
 * Resets a TaskAwaiter over ISessionSnapshot arrays by reference to its default, which is bound to
 * no task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Persistence;

namespace IxdaRex
{
	internal sealed class DeviceCollectionDeviceStream
	{
		internal static void ReduceMethod(ref TaskAwaiter<ISessionSnapshot[]> keywordsList)
		{
			keywordsList = default(TaskAwaiter<ISessionSnapshot[]>);
		}
	}
}
