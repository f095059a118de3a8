/*
 * Resets a configured awaiter over a Task<IHostStatDef[]> by reference to its default, which holds
 * no task to await.
 */
using System.Runtime.CompilerServices;
using Seldevel.Model;

namespace IxdaRex
{
	internal sealed class ContextEventArgsDeviceStream
	{
		internal static void ReduceMethod(ref ConfiguredTaskAwaitable<IHostStatDef[]>.ConfiguredTaskAwaiter keywordsList)
		{
			keywordsList = default(ConfiguredTaskAwaitable<IHostStatDef[]>.ConfiguredTaskAwaiter);
		}
	}
}
