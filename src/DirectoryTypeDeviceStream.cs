/*
 * Resets a configured awaiter over a Task<ICollector> by reference to its default, which holds no
 * task to await.
 */
using System.Runtime.CompilerServices;
using Seldevel.Controller;

namespace IxdaRex
{
	internal sealed class DirectoryTypeDeviceStream
	{
		internal static void ReduceMethod(ref ConfiguredTaskAwaitable<ICollector>.ConfiguredTaskAwaiter keywordsList)
		{
			keywordsList = default(ConfiguredTaskAwaitable<ICollector>.ConfiguredTaskAwaiter);
		}
	}
}
