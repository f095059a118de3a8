/*
 * Resets a TaskAwaiter<ICollector> passed by reference to its default, which is bound to no task.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
	internal sealed class ControlConverterDeviceStream
	{
		internal static void ReduceMethod(ref TaskAwaiter<ICollector> keywordsList)
		{
			keywordsList = default(TaskAwaiter<ICollector>);
		}
	}
}
